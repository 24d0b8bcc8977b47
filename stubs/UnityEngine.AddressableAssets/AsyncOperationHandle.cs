// Stand-in for UnityEngine.ResourceManagement.AsyncOperations (Addressables package): the handle of a load
// that is already complete, so awaiting its Task continues at once.
using System.Threading.Tasks;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    public struct AsyncOperationHandle<TObject>
    {
        internal AsyncOperationHandle(AsyncOperationStatus status, TObject result)
        {
            Status = status;
            Result = result;
        }

        public AsyncOperationStatus Status { get; }
        public TObject Result { get; }
        public Task<TObject> Task => System.Threading.Tasks.Task.FromResult(Result);
        // A handle that a load returned, not a default one.
        public bool IsValid() => Status != AsyncOperationStatus.None;
    }
}
