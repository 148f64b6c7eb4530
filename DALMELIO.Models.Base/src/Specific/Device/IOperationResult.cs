/*
 * Result with a success flag, an error code and a message; the generic form adds a typed Result
 * value.
 */
namespace DALMELIO.Models.Base.Specific.Device
{
    public interface IOperationResult
    {
        bool IsSuccess { get; }
        int ErrorCode { get; }
        string Message { get; }
    }

    public interface IOperationResult<T> : IOperationResult
    {
        T Result { get; }
    }
}
