/*
 * Shows the cloud, loads a dialog graph by its addressable path and starts it once loading
 * finishes.
 */
using pelviria;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine;

public class DialogCloud : MonoBehaviour
{
    [SerializeField]
    private DialogLogic _dialogLogic;

    private AsyncOperationHandle<DialogNodeGraph> _dialog;

    public async void LoadDayDialog(DayDialogCloudData dayDialogCloudData)
    {
        gameObject.SetActive(true);

        AsyncOperationHandle<DialogNodeGraph> dialog = Addressables.LoadAssetAsync<DialogNodeGraph>(dayDialogCloudData.dialogPath);
        // Kept while the cloud lives, so its dialogue stays loaded, and released when it goes.
        _dialog = dialog;
        await dialog.Task;
        _dialogLogic.StartDialog(dialog.Result);
    }

    private void OnDestroy()
    {
        // A handle that was never assigned is not valid, so a cloud that never loaded skips the
        // release.
        if (_dialog.IsValid())
            Addressables.Release(_dialog);
    }
}
