using UnityEngine;
using UnityEngine.Events;

public class MapUI : MonoBehaviour
{
    [SerializeField] private DialogLogic _dialogLogic;
    [SerializeField] private pelviria.DialogNodeGraph _noOpenMapDialog;
    [SerializeField] private UnityEvent _eventsOnOpen;

    /// <summary>
    /// The map opens only in the morning; otherwise a dialog explains why.
    /// </summary>
    public void CheckIsStartDay()
    {
        DaySettings daySettings = new DaySettings();
        
        if(daySettings.Data.currentDayInterval == DayInterval.start)
        {
            _eventsOnOpen?.Invoke();
        }
        else
        {
            _dialogLogic.StartDialog(_noOpenMapDialog);
        }
    }
}
