/*
 * Tracks which order is selected, in static fields shared by every instance, with -1 meaning none.
 * SelectOrder reads the order from the day's Marks file and the matching entry from the
 * MushroomZones file, both by the same index and from the current PlayerProgress week and day.
 * DeselectOrder clears all three fields. A new instance copies the shared state and loads the
 * mushroom-zone entry if an order index is set but no entry is cached.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class OrderDetails
{
    static private int _globalOrderIndex = -1;
    static private OrderData _globalSelectedOrder;
    /// <summary>
    /// Public, so it can also be set or cleared from outside; the constructor loads it only when
    /// this field is null.
    /// </summary>
    static public MobOrderData _globalMobOrderData;

    public int OrderIndex { get; private set; }
    public OrderData SelectedOrder { get; private set; }
    public MobOrderData MobOrder { get; private set; }

    public OrderDetails()
    {
        OrderIndex = _globalOrderIndex;

        if (_globalSelectedOrder == null)
        {
            SelectedOrder = null;
        }
        else
        {
            SelectedOrder = _globalSelectedOrder;
        }

        if (_globalMobOrderData == null)
        {
            if (OrderIndex == -1)
            {
                _globalMobOrderData = null;
            }
            else
            {
                SaveSystem saveSystem = new SaveSystem();
                PlayerProgress playerProgress = new PlayerProgress();

                var mobOrderDatas = saveSystem.Load<List<MobOrderData>>(Path.Combine(Application.streamingAssetsPath, $"Week {playerProgress.Data.week}", $"Day {playerProgress.Data.day}", "Main Map", "MushroomZones"));
                if (mobOrderDatas != null)
                {
                    _globalMobOrderData = mobOrderDatas[OrderIndex];
                }
            }
        }
        if (_globalMobOrderData == null)
        {
            MobOrder = null;
        }
        else
        {
            MobOrder = _globalMobOrderData;
        }
    }

    /// <summary>
    /// Expects the Marks file to exist and hold an entry at orderIndex; a null MushroomZones list
    /// leaves MobOrder null.
    /// </summary>
    public void SelectOrder(int orderIndex)
    {
        _globalOrderIndex = orderIndex;
        OrderIndex = _globalOrderIndex;
        SaveSystem saveSystem = new SaveSystem();
        PlayerProgress playerProgress = new PlayerProgress();

        _globalSelectedOrder = saveSystem.Load<List<OrderData>>(Path.Combine(Application.streamingAssetsPath, $"Week {playerProgress.Data.week}", $"Day {playerProgress.Data.day}", "Main Map", "Marks"))[OrderIndex];
        SelectedOrder = _globalSelectedOrder;

        List<MobOrderData> mobOrderDatas = saveSystem.Load<List<MobOrderData>>(Path.Combine(Application.streamingAssetsPath, $"Week {playerProgress.Data.week}", $"Day {playerProgress.Data.day}", "Main Map", "MushroomZones"));
        if (mobOrderDatas == null)
        {
            _globalMobOrderData = null;
            MobOrder = null;
        }
        else
        {
            _globalMobOrderData = mobOrderDatas[OrderIndex];
            MobOrder = _globalMobOrderData;
        }
    }

    /// <summary>
    /// Returns to the starting state: index -1 and nothing cached.
    /// </summary>
    public void DeselectOrder()
    {
        _globalOrderIndex = -1;
        OrderIndex = _globalOrderIndex;
        _globalSelectedOrder = null;
        SelectedOrder = null;
        _globalMobOrderData = null;
        MobOrder = null;
    }
}
