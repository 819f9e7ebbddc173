// Stand-in of the Stripe component's StripeClient: keeps the publishable key; the app makes its Stripe calls itself.
namespace Stripe
{
    public static class StripeClient
    {
        public static string DefaultPublishableKey { get; set; }
    }
}
