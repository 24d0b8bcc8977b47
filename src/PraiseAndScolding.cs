/*
 * Starts a praise or scolding dialog from the player's win and loss counts. With no games nothing
 * plays. If wins are at least the losses, the praise entry whose count equals winCount is used;
 * otherwise the scolding entry matching lossCount. For example, 3 wins and 1 loss picks the praise
 * entry with count 3, and if none has it, nothing plays.
 */
using UnityEngine;
using pelviria;
using System.Linq;
using System;

[System.Serializable]
public class PraiseAndScoldingParameters
{
    public int count;
    public DialogNodeGraph[] dialogs;
}
public class PraiseAndScolding : MonoBehaviour
{
    [SerializeField] 
    private DialogLogic _dialogLogic;
    [SerializeField]
    private PraiseAndScoldingParameters[] _praise;
    [SerializeField]
    private PraiseAndScoldingParameters[] _scolding;

    private void Awake()
    {
        // Lookups need an exact count, so sorting only sets which of several entries with the same
        // count is found first; OrderBy keeps their original order.
        _praise = _praise.OrderBy(x => x.count).ToArray();
        _scolding = _scolding.OrderBy(x => x.count).ToArray();
    }

    public void StartDialog()
    {
        PlayerProgress progress = new PlayerProgress();

        if(progress.Data.winCount==0 && progress.Data.lossCount==0)
        {
            return;
        }
        else if(progress.Data.winCount >= progress.Data.lossCount)
        {
            WinDialog();
        }
        else
        {
            LossDialog();
        }
    }
    void WinDialog()
    {
        PlayerProgress progress = new PlayerProgress();
        foreach (PraiseAndScoldingParameters item in _praise)
        {
            if (item.count == progress.Data.winCount)
            {
                // Random.Range with int arguments excludes the upper bound, so any of the entry's
                // dialogs can be chosen.
                _dialogLogic.StartDialog(item.dialogs[UnityEngine.Random.Range(0, item.dialogs.Length)]);
                return;
            }
        }
    }
    void LossDialog()
    {
        PlayerProgress progress = new PlayerProgress();
        foreach (PraiseAndScoldingParameters item in _scolding)
        {
            if (item.count == progress.Data.lossCount)
            {
                _dialogLogic.StartDialog(item.dialogs[UnityEngine.Random.Range(0, item.dialogs.Length)]);
                return;
            }
        }
    }
}
