/*
 * Lets an implementer postpone an order status fragment, keeping its argument Bundle.
 */
using Android.OS;

namespace Frontend.Activities.DigitalOrdering
{
    public interface IDigitalOrderingStatusFragmentSupported
    {
        void PostponeOrderStatusFragment(Bundle postponedStatusFragmentArguments);
    }
}
