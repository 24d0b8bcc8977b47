using pelviria;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine;

/// <summary>
/// Speech bubble that turns itself on and then plays one dialogue loaded by path.
/// </summary>
public class DialogCloud : MonoBehaviour
{
    [SerializeField]
    private DialogLogic _dialogLogic;

    public async void LoadDayDialog(DayDialogCloudData dayDialogCloudData)
    {
        gameObject.SetActive(true);

        AsyncOperationHandle<DialogNodeGraph> dialog = Addressables.LoadAssetAsync<DialogNodeGraph>(dayDialogCloudData.dialogPath);
        await dialog.Task;
        _dialogLogic.StartDialog(dialog.Result);
    }
}
