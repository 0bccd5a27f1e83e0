/*
 * Lists saved battle replays from App42 cloud storage and lets the player open, save or delete
 * them. Loading and saving each set operation before calling the storage service with this panel
 * as the callback. OnSuccess only files the response into requestLoadResponse or
 * requestSaveResponse according to that operation. Update picks the response up on a later frame
 * and rebuilds the list of UIReplay rows, and a finished save starts a fresh load. A clicked row
 * goes either through openReplay, which first fetches the battle's data from the game server, or
 * straight to openReplayFinal, which changes to the PVE scene.
 */
using Saga.Database;
using System.ComponentModel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIPanelLoadReplay : PanelDialog, com.shephertz.app42.paas.sdk.csharp.App42CallBack
{
    public InputField inputTitle;
    public InputField inputEmail;
    public Button     buttonSave;
    public UISpawner  spawner;

    /// <summary>
    /// Set by OnSuccess, then consumed and nulled by Update, so a non-null value means a response
    /// is waiting to be shown.
    /// </summary>
    object requestLoadResponse;
    object requestSaveResponse;
    object requestBattleResponse;
    /// <summary>
    /// Kind of cloud request in flight; OnSuccess reads it to choose where the response goes and
    /// then resets it to None.
    /// </summary>
    ReplayOperationType operation
    {
        get { return _operation;  }
        set
        {
            _operation = value;
        }
    }
    ReplayOperationType _operation = ReplayOperationType.None;

    void OnOperationTypeChanged()
    {
        if (operation == ReplayOperationType.Save)
        {
            buttonSave.interactable = false;
        }
        else if (operation == ReplayOperationType.Load)
        {
            buttonSave.interactable = false;
        }
        else if (operation == ReplayOperationType.Battle)
        {
            buttonSave.interactable = false;
        }
        else
        {
            buttonSave.interactable = true;
        }
    }

    public override void OnOpenned()
    {
        base.OnOpenned();
        // Default replay title: with an active battle it becomes "Replay of " plus the localized
        // quest name, " by " and the player name; without one it stays "Replay of ".
        string text = "Replay of ";
        if (BattleController.Instance && BattleController.Instance.battle != null)
        {
            text += LocalLang.findTextWithStringId(BattleController.Instance.battle.QuestName);
            text += " by ";
            text += BattleController.Instance.battle.PlayerName;
        } 
        inputTitle.text = text;
        // Clears state left from a previous opening so a stale response is not shown, and empties
        // the list before requesting it again.
        operation = ReplayOperationType.None;

        requestLoadResponse = null;
        requestSaveResponse = null;
        spawner.clear();
        loadReplays();
    }

    public override void Update()
    {
        base.Update();
        if (requestLoadResponse != null)
        {
            // Rows are rebuilt from scratch on every load response, so deleted rows do not linger
            // and rows are not doubled.
            spawner.clear();
            com.shephertz.app42.paas.sdk.csharp.storage.Storage data = requestLoadResponse as com.shephertz.app42.paas.sdk.csharp.storage.Storage;
            if (data != null)
            {
                Debug.LogFormat("Downloaded {0} replays", data.jsonDocList.Count);
                foreach (var json in data.GetJsonDocList())
                {
                    BattleInfoDesc battleInfo = new BattleInfoDesc();
                    // A document that fails to parse is logged and skipped; each one that parses
                    // becomes one row.
                    if (battleInfo.Parse(json.jsonDoc))
                    {
                        var replay = spawner.spawn<UIReplay>(true);
                        replay.battleInfo = battleInfo;
                        replay.textTitle.text  = battleInfo.ReplayName;
                        replay.panelReplay     = this;
                    }
                    else
                    {
                        Debug.LogError("Error parsing replay!");
                    }
                }

                // Adds one more row for the last PVE battle kept in PlayerPrefs. Its
                // savedBattleInfo is set, so a click opens it through openReplayFinal without a
                // server request; the description only supplies the title and ids.
                if (PlayerPrefs.HasKey("last_battle_info_pve"))
                {
                    BattleInfo battleInfo = new BattleInfo();
                    battleInfo.Parse(PlayerPrefs.GetString("last_battle_info_pve"));

                    BattleInfoDesc desc = new BattleInfoDesc();
                    desc.PlayerId = battleInfo.PlayerId;
                    desc.QuestId  = battleInfo.MainQuestId;
                    desc.SubQuestId = battleInfo.SubQuestId;
                    desc.ReplayName = "Last battle info";
                    desc.Floor = 0;

                    var replay = spawner.spawn<UIReplay>(true);
                    replay.savedBattleInfo = battleInfo;
                    replay.battleInfo = desc;
                    replay.textTitle.text  = desc.ReplayName;
                    replay.panelReplay     = this;
                }
            }
            else
            {
                Debug.LogError("Error loading replays. Storage is null");
            }
            // Cleared even when the response was not storage data, so each response is handled
            // once.
            requestLoadResponse = null;
        }

        if (requestSaveResponse != null)
        {
            com.shephertz.app42.paas.sdk.csharp.storage.Storage data = requestSaveResponse as com.shephertz.app42.paas.sdk.csharp.storage.Storage;
            if (data != null)
            {
                // A successful insert reloads the whole list so the new replay shows up.
                loadReplays();
            }
            requestSaveResponse = null;
        }
    }

    /// <summary>
    /// Errors are only logged; operation returns to None and any waiting load response is dropped.
    /// </summary>
    public void OnException(System.Exception ex)
    {
        Debug.Log("Exception " + ex.Message);
        requestLoadResponse = null;
        operation = ReplayOperationType.None;
    }

    public void OnSuccess(object response)
    {
        Debug.Log("Success...");
        // Only stores the response; building the rows is left to Update.
        if (operation == ReplayOperationType.Load)
        {
            requestLoadResponse = response;
        }
        else if (operation == ReplayOperationType.Save)
        {
            requestSaveResponse = response;
        }
        operation = ReplayOperationType.None;
    }

    /// <summary>
    /// Record stored per replay in the battles collection; each property maps to the JSON key in
    /// its Db attribute, and the Id that removeReplay uses comes from DbEntity.
    /// </summary>
    [TypeConverter(typeof(JSONClassConverter<BattleInfoDesc>))]
    public class BattleInfoDesc : DbEntity
    {
        [Db("title")]    public string ReplayName { get; set; }
        [Db("pid")]      public string PlayerId    { get; set; }
        [Db("qid")]      public string QuestId     { get; set; }
        [Db("sqid")]     public string SubQuestId  { get; set; }
        [Db("floor")]    public int Floor          { get; set; }
    }

    public enum ReplayOperationType
    {
        None,
        Load,
        Save,
        Battle
    }

    /// <summary>
    /// Sends one request to the game server for exploration, inventory and party data for the
    /// replay's player, quest and encounter, then copies the items and units into the returned
    /// battle info before opening it.
    /// </summary>
    public void openReplay(BattleInfoDesc desc)
    {
        ALTEVEL.UnifiedRequest request = ALTEVEL.UnifiedRequest.Instance;
        request.AppendRequest(ALTEVEL.RequestMode.Explore);
        request.AppendRequest(ALTEVEL.RequestMode.PlayerInventory);
        request.AppendRequest(ALTEVEL.RequestMode.PlayerParty);
        request.AppendInputField(ALTEVEL.InputParam.PlayerID, desc.PlayerId);
        request.AppendInputField(ALTEVEL.InputParam.QuestID, desc.QuestId);
        request.AppendInputField(ALTEVEL.InputParam.EncounterID, desc.SubQuestId);
        request.Send((data) =>
        {
            BattleInfo bInfo = data.Explore.battleInfo;
            bInfo.PlayerItems = data.Inventory.items;
            bInfo.PlayerUnits = data.Squad.units;
            openReplayFinal(bInfo);
        });
    }

    public void openReplayFinal(BattleInfo battleInfo)
    {
        // Closes the dialog, then loads the PVE scene with the battle info as its argument.
        hideDialog();
        SceneManager.sharedManager.changeSceneAsync(SceneIDs.PVE, battleInfo);
    }

    public void openFromClipboard()
    {
        
    }

    public void removeReplay(UIReplay replay)
    {
        Debug.Log("Removing battle...");
        // Deletes the documents in the battles collection whose id equals this row's Id, and
        // removes the row at once without waiting for a response.
        Saga.Cloud.storageService.DeleteDocumentsByKeyValue("game_db", "battles", "id", replay.battleInfo.Id.ToString(), null);
        spawner.remove(replay.gameObject);
    }

    public void loadReplays()
    {
        Debug.Log("Loading battles...");
        // Set before the call so that OnSuccess files the response as a load.
        operation = ReplayOperationType.Load;

        Saga.Cloud.storageService.FindAllDocuments("game_db", "battles", 0, 0, this);
    }

    public void saveCurrentReplay()
    {
        // Set first so the insert's response is filed as a save, which then triggers a reload in
        // Update.
        operation = ReplayOperationType.Save;

        Debug.Log("Inserting battle...");
        BattleInfoDesc desc = new BattleInfoDesc();
        // Needs an active BattleController battle; the title is whatever is in the input field,
        // prefilled by OnOpenned.
        desc.PlayerId  = BattleController.Instance.battle.PlayerId.ToString();
        desc.QuestId   = BattleController.Instance.battle.MainQuestId;
        desc.SubQuestId = BattleController.Instance.battle.SubQuestId;
        desc.Floor      = BattleController.Instance.battle.Floor;
        desc.ReplayName = inputTitle.text;
        Saga.Cloud.storageService.InsertJSONDocument("game_db", "battles", desc.ToJSON, this);
    }
}
