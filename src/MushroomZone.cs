/*
 * Persists and rebuilds mob zones. Each zone is a "Mob Zone" object with three children in fixed
 * order: Start Mobs, Wake Up Mobs and Triggers. SaveLogic walks the groups tracked in _mobZones,
 * turns each active zone into MobZoneData and fills _mobOrderDatas, which Save and EditorSave pass
 * to SaveSystem. Load and EditorLoad first destroy this object's children, then rebuild zones from
 * data, loading each mob prefab through Addressables by its stored name. Each mob instance is
 * renamed to that name, so the next save writes back the same Addressables key.
 */
using UnityEngine;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.AddressableAssets;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;

/// <summary>
/// One mob entry: prefabName is the Addressables key used on load and also the instance name that
/// is read back on save.
/// </summary>
[System.Serializable]
public class Mob
{
    public string prefabName;
    public TransformData transformData;
}

/// <summary>
/// Trigger volume data. The layer is stored by name and converted back to an index with
/// LayerMask.NameToLayer on load.
/// </summary>
[System.Serializable]
public class Trigger
{
    public ColliderData colliderData;
    public TransformData transformData;
    public string layer;
}

/// <summary>
/// Serialized form of one zone. Its three arrays mirror the zone's three child groups, in child
/// order.
/// </summary>
[System.Serializable]
public class MobZoneData
{
    public TransformData transformData;
    public Mob[] startMobs;
    public Mob[] wakeUpMobs;
    public Trigger[] triggers;
}

/// <summary>
/// Scene-side group of live zones. SaveLogic turns each group into one MobOrderData and keeps the
/// group order.
/// </summary>
[System.Serializable]
public class MobOrder
{
    public List<MobZone> mobZones;
}

[System.Serializable]
public class MobOrderData
{
    public List<MobZoneData> mobZoneDatas;
}

public class MushroomZone : MonoBehaviour, ISavable
{
    /// <summary>
    /// Groups tracked for saving. Only zones listed here are written, whatever else sits under this
    /// transform. The MobOrderData overload of CreateMobZones replaces this list.
    /// </summary>
    [SerializeField]
    private List<MobOrder> _mobZones;

    /// <summary>
    /// Scratch list that SaveLogic clears and refills before each write. It is the object handed to
    /// SaveSystem.
    /// </summary>
    private List<MobOrderData> _mobOrderDatas = new();

    public void Save()
    {
        SaveLogic();

        SaveSystem saveSystem = new();

        var weekSettings = new WeekSettings();
        var daySettings = new DaySettings();

        // Target is streamingAssetsPath/Week N/Day M/Main Map/MushroomZones, with N and M read
        // from freshly created settings objects.
        saveSystem.Save(_mobOrderDatas, Path.Combine(Application.streamingAssetsPath, $"Week {weekSettings.Data.Week}", $"Day {daySettings.Data.day}", "Main Map", "MushroomZones"));
    }

    public void Load()
    {
        // Zones built here go through the MobZoneData overload, so they are not added to
        // _mobZones.
        ClearMobZones();

        var orderDetails = new OrderDetails();

        // Without order data, the zone is left empty after clearing.
        if(orderDetails.MobOrder != null)
        {
            CreateMobZones(orderDetails.MobOrder.mobZoneDatas);
        }
    }

    public void EditorSave(string path)
    {
        SaveLogic();

        SaveSystem saveSystem = new();
        saveSystem.Save(_mobOrderDatas, Path.Combine(path, "MushroomZones"));
    }

    public void EditorLoad(string path)
    {
        SaveSystem saveSystem = new();

        ClearMobZones();
        // Uses the overload that also rebuilds _mobZones, so an editor save made after loading has
        // finished sees the loaded zones.
        CreateMobZones(saveSystem.Load<List<MobOrderData>>(Path.Combine(path, "MushroomZones")));
    }

    private void ClearMobZones()
    {
        // Destroy is deferred to the end of the frame, so childCount and the child indices stay
        // fixed during this loop.
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Builds zones without recording them anywhere. Because it is async void, it returns to the
    /// caller at the first await. Prefabs are then loaded one at a time, each awaited before the
    /// next, so mobs appear over later frames.
    /// </summary>
    private async void CreateMobZones(List<MobZoneData> mobZoneDatas)
    {
        foreach (MobZoneData mobZoneData in mobZoneDatas)
        {   
            GameObject mobZone = new GameObject("Mob Zone");
            mobZone.transform.SetParent(transform);

            mobZoneData.transformData.ApplyTo(mobZone.transform);

            MobZone mobZoneScript = mobZone.AddComponent<MobZone>();

            // The three groups must be created in this order, because SaveLogic reads them back as
            // children 0, 1 and 2.
            GameObject startMobs = new GameObject("Start Mobs");
            startMobs.transform.SetParent(mobZone.transform);
            
            for (int i = 0; i < mobZoneData.startMobs.Length; i++)
            {
                AsyncOperationHandle<GameObject> handle = Addressables.LoadAssetAsync<GameObject>(mobZoneData.startMobs[i].prefabName);
                await handle.Task;

                if (handle.Status == AsyncOperationStatus.Succeeded)
                {
                    // Parenting at instantiation matters: ZoneAI.Initialization marks a start mob
                    // by checking that its parent is named "Start Mobs".
                    GameObject instance = Instantiate(handle.Result, startMobs.transform);
                    instance.name = mobZoneData.startMobs[i].prefabName;

                    mobZoneData.startMobs[i].transformData.ApplyTo(instance.transform);

                    ZoneAI zoneAI = instance.GetComponent<ZoneAI>();
                    zoneAI.mobZone = mobZoneScript;
                    // Initialization snaps the mob to the NavMesh near this position, so the saved
                    // transform must be applied first.
                    zoneAI.Initialization(instance.transform.position);
                }
                else
                {
                    // A failed load only logs the prefab name, and the loop goes on with the
                    // remaining mobs.
                    Debug.LogError("Не удалось загрузить префаб: " + mobZoneData.startMobs[i].prefabName);
                }
            }

            GameObject wakeUpMobs = new GameObject("Wake Up Mobs");
            wakeUpMobs.transform.SetParent(mobZone.transform);

            for (int i = 0; i < mobZoneData.wakeUpMobs.Length; i++)
            {
                AsyncOperationHandle<GameObject> handle = Addressables.LoadAssetAsync<GameObject>(mobZoneData.wakeUpMobs[i].prefabName);
                await handle.Task;

                if (handle.Status == AsyncOperationStatus.Succeeded)
                {
                    GameObject instance = Instantiate(handle.Result, wakeUpMobs.transform);
                    instance.name = mobZoneData.wakeUpMobs[i].prefabName;

                    mobZoneData.wakeUpMobs[i].transformData.ApplyTo(instance.transform);

                    ZoneAI zoneAI = instance.GetComponent<ZoneAI>();
                    zoneAI.mobZone = mobZoneScript;
                    zoneAI.Initialization(instance.transform.position);
                    // Only wake-up mobs are registered in the zone's WakeUpMobs list. Start mobs
                    // are linked only through zoneAI.mobZone.
                    mobZoneScript.WakeUpMobs.Add(zoneAI);
                }
                else
                {
                    Debug.LogError("Не удалось загрузить префаб: " + mobZoneData.wakeUpMobs[i].prefabName);
                }
            }

            GameObject triggers = new GameObject("Triggers");
            triggers.transform.SetParent(mobZone.transform);

            for (int i = 0; i < mobZoneData.triggers.Length; i++)
            {
                GameObject trigger = new GameObject("Trigger");
                trigger.transform.SetParent(triggers.transform);
                trigger.layer = LayerMask.NameToLayer(mobZoneData.triggers[i].layer);
                // Every rebuilt trigger gets this tag; the tag is not part of the Trigger data.
                trigger.tag = "NoReactionBullet";


                mobZoneData.triggers[i].transformData.ApplyTo(trigger.transform);
                mobZoneData.triggers[i].colliderData.ApplyTo(trigger);

                // The trigger-to-zone link is not saved; it is re-created on every load.
                trigger.AddComponent<MobZoneTrigger>().MobZone = mobZoneScript;
            }
        }
    }

    /// <summary>
    /// Same construction as the MobZoneData overload, repeated per order, with two additions. Each
    /// built zone is appended to its MobOrder, and each MobOrder is added to _mobZones once all its
    /// zones are done. As a result, _mobZones starts empty and grows over frames while prefabs
    /// load.
    /// </summary>
    private async void CreateMobZones(List<MobOrderData> mobOrderDatas)
    {
        _mobZones.Clear();
        _mobZones = new List<MobOrder>();

        foreach (MobOrderData mobOrderData in mobOrderDatas)
        {
            MobOrder mobOrder = new MobOrder();
            mobOrder.mobZones = new List<MobZone>();

            foreach (MobZoneData mobZoneData in mobOrderData.mobZoneDatas)
            {
                GameObject mobZone = new GameObject("Mob Zone");
                mobZone.transform.SetParent(transform);

                mobZoneData.transformData.ApplyTo(mobZone.transform);

                MobZone mobZoneScript = mobZone.AddComponent<MobZone>();

                GameObject startMobs = new GameObject("Start Mobs");
                startMobs.transform.SetParent(mobZone.transform);

                for (int i = 0; i < mobZoneData.startMobs.Length; i++)
                {
                    AsyncOperationHandle<GameObject> handle = Addressables.LoadAssetAsync<GameObject>(mobZoneData.startMobs[i].prefabName);
                    await handle.Task;

                    if (handle.Status == AsyncOperationStatus.Succeeded)
                    {
                        GameObject instance = Instantiate(handle.Result, startMobs.transform);
                        instance.name = mobZoneData.startMobs[i].prefabName;

                        mobZoneData.startMobs[i].transformData.ApplyTo(instance.transform);

                        ZoneAI zoneAI = instance.GetComponent<ZoneAI>();
                        zoneAI.mobZone = mobZoneScript;
                        zoneAI.Initialization(instance.transform.position);
                    }
                    else
                    {
                        Debug.LogError("Не удалось загрузить префаб: " + mobZoneData.startMobs[i].prefabName);
                    }
                }

                GameObject wakeUpMobs = new GameObject("Wake Up Mobs");
                wakeUpMobs.transform.SetParent(mobZone.transform);

                for (int i = 0; i < mobZoneData.wakeUpMobs.Length; i++)
                {
                    AsyncOperationHandle<GameObject> handle = Addressables.LoadAssetAsync<GameObject>(mobZoneData.wakeUpMobs[i].prefabName);
                    await handle.Task;

                    if (handle.Status == AsyncOperationStatus.Succeeded)
                    {
                        GameObject instance = Instantiate(handle.Result, wakeUpMobs.transform);
                        instance.name = mobZoneData.wakeUpMobs[i].prefabName;

                        mobZoneData.wakeUpMobs[i].transformData.ApplyTo(instance.transform);

                        ZoneAI zoneAI = instance.GetComponent<ZoneAI>();
                        zoneAI.mobZone = mobZoneScript;
                        zoneAI.Initialization(instance.transform.position);
                        mobZoneScript.WakeUpMobs.Add(zoneAI);
                    }
                    else
                    {
                        Debug.LogError("Не удалось загрузить префаб: " + mobZoneData.wakeUpMobs[i].prefabName);
                    }
                }

                GameObject triggers = new GameObject("Triggers");
                triggers.transform.SetParent(mobZone.transform);

                for (int i = 0; i < mobZoneData.triggers.Length; i++)
                {
                    GameObject trigger = new GameObject("Trigger");
                    trigger.transform.SetParent(triggers.transform);
                    trigger.layer = LayerMask.NameToLayer(mobZoneData.triggers[i].layer);
                    trigger.tag = "NoReactionBullet";

                    mobZoneData.triggers[i].transformData.ApplyTo(trigger.transform);
                    mobZoneData.triggers[i].colliderData.ApplyTo(trigger);

                    trigger.AddComponent<MobZoneTrigger>().MobZone = mobZoneScript;
                }

                mobOrder.mobZones.Add(mobZoneScript);
            }

            _mobZones.Add(mobOrder);
        }
    }

    /// <summary>
    /// Example: two groups, the first with zones A (active), B (inactive) and C (active) and the
    /// second with one inactive zone. This yields two MobOrderData entries holding [A, C] and an
    /// empty list, so group positions are kept even when a group is empty.
    /// </summary>
    private void SaveLogic()
    {
        _mobOrderDatas.Clear();
        foreach (var mobOrder in _mobZones)
        {
            var mobZoneDatas = new List<MobZoneData>();
            for (int i = 0; i < mobOrder.mobZones.Count; i++)
            {
                MobZone mobZone = mobOrder.mobZones[i];
                // Only activeSelf is checked, so a zone that is active itself but sits under an
                // inactive parent is still saved.
                if(mobZone.gameObject.activeSelf)
                {
                    var mobZoneData = new MobZoneData
                    {
                        transformData = new TransformData(mobZone.transform)
                    };

                    // Relies on child order (0 Start Mobs, 1 Wake Up Mobs, 2 Triggers), as created
                    // by CreateMobZones. A zone with fewer children makes GetChild throw.
                    Transform startMobs = mobZone.transform.GetChild(0);
                    mobZoneData.startMobs = new Mob[startMobs.childCount];
                    for (int j = 0; j < mobZoneData.startMobs.Length; j++)
                    {
                        Transform startMob = startMobs.GetChild(j);

                        // The instance name becomes the Addressables key on the next load, so
                        // renaming a mob in the hierarchy changes which prefab gets loaded.
                        mobZoneData.startMobs[j] = new Mob()
                        {
                            prefabName = startMob.name,
                            transformData = new TransformData(startMob)
                        };
                    }

                    Transform wakeUpMobs = mobZone.transform.GetChild(1);
                    mobZoneData.wakeUpMobs = new Mob[wakeUpMobs.childCount];
                    for (int j = 0; j < mobZoneData.wakeUpMobs.Length; j++)
                    {
                        Transform wakeUpMob = wakeUpMobs.GetChild(j);
                        mobZoneData.wakeUpMobs[j] = new Mob()
                        {
                            prefabName = wakeUpMob.name,
                            transformData = new TransformData(wakeUpMob)
                        };
                    }

                    Transform triggers = mobZone.transform.GetChild(2);
                    mobZoneData.triggers = new Trigger[triggers.childCount];
                    for (int j = 0; j < triggers.childCount; j++)
                    {
                        Transform trigger = triggers.GetChild(j);
                        mobZoneData.triggers[j] = new Trigger()
                        {
                            colliderData = new ColliderData(trigger.GetComponent<Collider>()),
                            transformData = new TransformData(trigger),
                            layer = LayerMask.LayerToName(trigger.gameObject.layer)
                        };
                    }
                    mobZoneDatas.Add(mobZoneData);
                }
            }
            var mobOrderData = new MobOrderData();
            mobOrderData.mobZoneDatas = mobZoneDatas;
            _mobOrderDatas.Add(mobOrderData);
        }
    }
}
