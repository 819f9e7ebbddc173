namespace BackendLibrary.Backend.PaymentProcessing
{
    /// <summary>
    /// Marks payment tasks, which stay in the queue when it is cleared.
    /// </summary>
    public interface IPaymentProcessingTask
    {
    }
}
