/*
 * Spawns dialog characters and their interaction triggers in the cafe from saved data. EditorSave
 * copies the scene setup (character and trigger transforms, trigger colliders and button sprite
 * names) into serializable fields and writes the array to a Dialogs file. Load and EditorLoad read
 * the Dialogs file for the player's current week and day and run CreateDialog for each entry whose
 * interval is both or the current one. CreateDialog loads assets through Addressables, builds
 * characters and triggers, and wires the trigger buttons to start the dialog and the end graph's
 * last node to an end entry that restores the rotations and the zoom.
 */
using pelviria;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.U2D;
using static UnityEngine.GraphicsBuffer;

[System.Serializable]
public class CharacterData
{
    /// <summary>
    /// Addressables key of the character prefab. _characterTransform is the scene object that
    /// EditorSave reads, and _characterTransformData is the saved copy that CreateDialog applies.
    /// </summary>
    public string _characterPrefabPath;
    public Transform _characterTransform;
    [HideInInspector]
    public TransformData _characterTransformData;
}

[System.Serializable]
public class DialogCharacterData
{
    public CharacterData[] _characters;
    /// <summary>
    /// Addressables key of the end dialog graph; the loaded graph is stored in _endDialogNodeGraph.
    /// </summary>
    public string _endDialogPrefabPath;
    [HideInInspector]
    public DialogNodeGraph _endDialogNodeGraph;
}

[System.Serializable]
public class DialogTriggerData
{
    /// <summary>
    /// Scene trigger objects that only EditorSave uses; transformDatas and colliderDatas are
    /// parallel arrays with one entry per trigger, and CreateDialog builds triggers from those
    /// arrays.
    /// </summary>
    public GameObject[] triggers;
    [HideInInspector]
    public TransformData[] transformDatas;
    [HideInInspector]
    public ColliderData[] colliderDatas;
    public ZoomConfig _zoomConfig;
    public ButtonActions[] buttonActions;
}

[System.Serializable]
public class DialogWithCharactersData
{
    public string characterName;
    /// <summary>
    /// Load filters on this value: an entry is built when it is both or equals the current day
    /// interval.
    /// </summary>
    public DayInterval dayInterval;
    public DialogCharacterData characterDatas;
    public DialogTriggerData dialogTriggerDatas;
}


public class DialogWithСharacter : MonoBehaviour, ISavable
{
    [SerializeField] private DialogWithCharactersData[] _dialogWithCharacters;

    private InteractiveMenu _interactiveMenu;
    private Transform _player;
    private TalkWithCharacter _talkOfPlayer;
    private CameraZoom _cameraZoom;
    private DialogLogic _dialogLogic;

    /// <summary>
    /// Finds the scene objects that the triggers and end actions use; the player is the object
    /// carrying CCPlayerMovement.
    /// </summary>
    private void Awake()
    {
        _interactiveMenu = FindObjectOfType<InteractiveMenu>();
        _player = FindObjectOfType<CCPlayerMovement>().transform;
        _talkOfPlayer = _player.GetComponent<TalkWithCharacter>();
        _cameraZoom = FindObjectOfType<CameraZoom>();
        _dialogLogic = FindObjectOfType<DialogLogic>();
    }

    /// <summary>
    /// Repeats Awake's lookups so that EditorLoad has the references without depending on Awake
    /// having run.
    /// </summary>
    private void SetAwakeSettings()
    {
        _interactiveMenu = FindObjectOfType<InteractiveMenu>();
        _player = FindObjectOfType<CCPlayerMovement>().transform;
        _talkOfPlayer = _player.GetComponent<TalkWithCharacter>();
        _cameraZoom = FindObjectOfType<CameraZoom>();
        _dialogLogic = FindObjectOfType<DialogLogic>();
    }

    public void EditorLoad(string path)
    {
        SetAwakeSettings();
        SaveSystem saveSystem = new SaveSystem();
        PlayerProgress playerProgress = new PlayerProgress();
        // The path argument is ignored; data comes from the PlayerProgress week and day, and a
        // missing file loads nothing, as in Load.
        DialogWithCharactersData[] dialogsWithCharacters = saveSystem.Load<DialogWithCharactersData[]>(Path.Combine(Application.streamingAssetsPath, $"Week {playerProgress.Data.week}", $"Day {playerProgress.Data.day}", "Cafe", "Dialogs"));

        // When there are no dialogs for this day, nothing is built.
        if (dialogsWithCharacters == null)
        {
            return;
        }

        // Проверка
        DaySettings daySettings = new DaySettings();

        foreach (DialogWithCharactersData dialog in dialogsWithCharacters)
        {
            if (dialog.dayInterval == DayInterval.both || dialog.dayInterval == daySettings.Data.currentDayInterval)
            {
                CreateDialog(dialog);
            }
        }

    }
    /// <summary>
    /// Each trigger must have a Collider and each button action must have all three sprites set,
    /// since their data and names are read here. Sprite names are stored because CreateDialog looks
    /// the sprites up by name in the atlas.
    /// </summary>
    public void EditorSave(string path)
    {
        SaveSystem saveSystem = new SaveSystem();
        foreach (DialogWithCharactersData dialogWithCharacter in _dialogWithCharacters)
        {
            foreach (CharacterData characterData in dialogWithCharacter.characterDatas._characters)
            {
                characterData._characterTransformData = new TransformData(characterData._characterTransform);
            }
                
            dialogWithCharacter.dialogTriggerDatas.transformDatas = new TransformData[dialogWithCharacter.dialogTriggerDatas.triggers.Length];
            dialogWithCharacter.dialogTriggerDatas.colliderDatas = new ColliderData[dialogWithCharacter.dialogTriggerDatas.triggers.Length];
            for (int i = 0; i < dialogWithCharacter.dialogTriggerDatas.triggers.Length; i++)
            {
                dialogWithCharacter.dialogTriggerDatas.transformDatas[i] = new TransformData(dialogWithCharacter.dialogTriggerDatas.triggers[i].transform);
                dialogWithCharacter.dialogTriggerDatas.colliderDatas[i] = new ColliderData(dialogWithCharacter.dialogTriggerDatas.triggers[i].GetComponent<Collider>());
            }

            foreach (ButtonActions buttonActions in dialogWithCharacter.dialogTriggerDatas.buttonActions)
            {
                buttonActions.keyboardSpriteName = buttonActions.keyboardSprite.name;
                buttonActions.playstationSpriteName = buttonActions.playstationSprite.name;
                buttonActions.otherGamepadSpriteName = buttonActions.otherGamepadSprite.name;
            }
        }
        saveSystem.Save(_dialogWithCharacters, Path.Combine(path, "Dialogs"));
    }

    public void Load()
    {
        // Добавляем новый триггер и новый диалог
        SaveSystem saveSystem = new SaveSystem();
        PlayerProgress playerProgress = new PlayerProgress();
        DialogWithCharactersData[] dialogsWithCharacters = saveSystem.Load<DialogWithCharactersData[]>(Path.Combine(Application.streamingAssetsPath, $"Week {playerProgress.Data.week}", $"Day {playerProgress.Data.day}", "Cafe", "Dialogs"));

        if(dialogsWithCharacters == null)
        {
            return;
        }

        // Проверка
        DaySettings daySettings = new DaySettings();

        foreach (DialogWithCharactersData dialog in dialogsWithCharacters)
        {
            if (dialog.dayInterval == DayInterval.both || dialog.dayInterval == daySettings.Data.currentDayInterval)
            {
                // CreateDialog is async void, so Load returns before the characters and triggers
                // exist, and exceptions inside it do not reach this caller.
                CreateDialog(dialog);
            }
        }
    }

    public void Save()
    {
    }

    /// <summary>
    /// Steps run in order across the awaits: the end graph, then each character prefab one at a
    /// time, then the input sprite atlas. At least one character is required, because the dialog
    /// controller and the player's talk target both use the first one.
    /// </summary>
    private async void CreateDialog(DialogWithCharactersData dialog)
    {
        DialogCharacterData characters = dialog.characterDatas;
        AsyncOperationHandle<DialogNodeGraph> endDialogHandle = Addressables.LoadAssetAsync<DialogNodeGraph>(characters._endDialogPrefabPath);
        await endDialogHandle.Task;
        characters._endDialogNodeGraph = endDialogHandle.Result;
        // One end entry for the whole dialog: every character and trigger below adds its actions
        // to it.
        DialogEvents endDialogEvents = gameObject.AddComponent<DialogEvents>();
        endDialogEvents._events = new UnityEvent();
        // Registering the entry here gives it the list index that AddEndDialogActions writes into
        // the graph's last node.
        _dialogLogic.DialogEventsList.Add(endDialogEvents);
        List<TalkWithCharacter> talkWithCharacters = new List<TalkWithCharacter>();
        for (int i = 0; i < characters._characters.Length; i++)
        {
            AsyncOperationHandle<GameObject> handle = Addressables.LoadAssetAsync<GameObject>(characters._characters[i]._characterPrefabPath);
            await handle.Task;
            GameObject character = Instantiate(handle.Result);
            characters._characters[i]._characterTransformData.ApplyTo(character.transform);
            // Each character gets a TalkWithCharacter with itself as first and the player as
            // second; these are collected so that every trigger button can act on all of them.
            TalkWithCharacter talkWithCharacter = character.AddComponent<TalkWithCharacter>();
            talkWithCharacter.FirstCharacter = character.transform;
            talkWithCharacter.SecondCharacter = _player;
            talkWithCharacter.SetAwakeSettings();
            talkWithCharacters.Add(talkWithCharacter);
        }
        CharacterDialogsController characterDialogsController = talkWithCharacters[0].AddComponent<CharacterDialogsController>();
        characterDialogsController.dialogLogic = _dialogLogic;
        characterDialogsController.characterName = dialog.characterName;
        DialogTriggerData dialogTriggerData = dialog.dialogTriggerDatas;
        // Fixed atlas key; sprites are then resolved by the names that EditorSave stored.
        AsyncOperationHandle<SpriteAtlas> spriteAtlasHandle = Addressables.LoadAssetAsync<SpriteAtlas>("Assets/Welredor/Input Sprites");
        await spriteAtlasHandle.Task;
        // Builds one trigger per saved transform; colliderDatas is read with the same index, so
        // both arrays must have equal length.
        for (int i = 0; i < dialogTriggerData.transformDatas.Length; i++)
        {
            GameObject createdTrigger = new GameObject("Dialog Trigger");
            dialogTriggerData.transformDatas[i].ApplyTo(createdTrigger.transform);
            dialogTriggerData.colliderDatas[i].ApplyTo(createdTrigger);
            InteractiveMenuActions interactiveMenuActions = createdTrigger.AddComponent<InteractiveMenuActions>();
            // Each trigger gets its own copies of the button actions, so the events set below stay its own.
            interactiveMenuActions.ButtonActions = System.Array.ConvertAll(dialogTriggerData.buttonActions, b => JsonUtility.FromJson<ButtonActions>(JsonUtility.ToJson(b)));
            ZoomConfig zoomConfig = createdTrigger.AddComponent<ZoomConfig>();
            // The shared config gets the player as its target and is then copied onto this
            // trigger's own ZoomConfig. Because zoomConfig is declared inside the loop, each click
            // lambda zooms with its own trigger's component.
            dialogTriggerData._zoomConfig.TargetObject = _player;
            dialogTriggerData._zoomConfig.ApplyTo(zoomConfig);
            foreach (ButtonActions buttonActions in interactiveMenuActions.ButtonActions)
            {
                buttonActions.interactiveMenu = _interactiveMenu;
                // спрайты

                buttonActions.keyboardSprite = spriteAtlasHandle.Result.GetSprite(buttonActions.keyboardSpriteName);
                buttonActions.playstationSprite = spriteAtlasHandle.Result.GetSprite(buttonActions.playstationSpriteName);
                buttonActions.otherGamepadSprite = spriteAtlasHandle.Result.GetSprite(buttonActions.otherGamepadSpriteName);

                // Fresh events, which only this trigger's listeners below fill.
                buttonActions.actOnEnter = new UnityEvent();
                buttonActions.clickActions = new UnityEvent();
                buttonActions.actOnExit = new UnityEvent();

                // AddEndDialogActions runs here for every button action of every trigger, once per
                // character, and adds its listeners to the one shared end entry each time.
                foreach (var talkWithCharacter in talkWithCharacters)
                {
                    AddEndDialogActions(endDialogEvents, talkWithCharacter, createdTrigger, characters._endDialogNodeGraph);
                    if (talkWithCharacter.TryGetComponent<OutlineAnimation>(out OutlineAnimation outlineScript))
                    {
                        buttonActions.actOnEnter.AddListener(outlineScript.On);
                        buttonActions.clickActions.AddListener(outlineScript.Off);
                        buttonActions.actOnExit.AddListener(outlineScript.Off);
                    }
                    buttonActions.clickActions.AddListener(talkWithCharacter.RotateToCharacter);
                }
                // Click listeners run in the order added: the outline turns off and the characters
                // turn first, then the menu is cleared, the player's talk target is set to the
                // first character and the player turns, the camera zooms, and the dialog starts.
                buttonActions.clickActions.AddListener(_interactiveMenu.ClearAllButtons);
                buttonActions.clickActions.AddListener(() => _talkOfPlayer.SetSecondCharacter(talkWithCharacters[0].transform));
                buttonActions.clickActions.AddListener(_talkOfPlayer.RotateToCharacter);
                buttonActions.clickActions.AddListener(() => _cameraZoom.Zoom(zoomConfig));
                buttonActions.clickActions.AddListener(characterDialogsController.StartDialog);
            }
        }
    }

    /// <summary>
    /// Listeners restore the character's and the player's rotation and the camera, then disable and
    /// re-enable the trigger. The end graph's last node is flagged and given this entry's index in
    /// DialogEventsList; the cast requires that node to be a SentenceNode.
    /// </summary>
    private void AddEndDialogActions(DialogEvents dialogEvents, TalkWithCharacter talkWithCharacter, GameObject createdTrigger, DialogNodeGraph endDialogNodeGraph)
    {
        dialogEvents._events.AddListener(talkWithCharacter.RotateToDefault);
        dialogEvents._events.AddListener(_talkOfPlayer.StopRotate);
        dialogEvents._events.AddListener(() => _cameraZoom.ReturnToDefault());
        dialogEvents._events.AddListener(() => createdTrigger.SetActive(false));
        dialogEvents._events.AddListener(() => createdTrigger.SetActive(true));

        SentenceNode lastSentenceNode = (SentenceNode)endDialogNodeGraph.NodesList[endDialogNodeGraph.NodesList.Count - 1];
        lastSentenceNode.SetExternalFunc(true);
        // IndexOf finds the entry added in CreateDialog, so calling this again for the same graph
        // writes the same index.
        lastSentenceNode.SetDialogEventIndex(_dialogLogic.DialogEventsList.IndexOf(dialogEvents));
    }
}
