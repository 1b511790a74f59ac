/*
 * Debug popup that lists one row per entry of the GameManager page-to-scene dictionary, cheat rows
 * for hearts, level-ups, unlocks, time scale and wiping saved data, and battle rows for six fixed
 * pages. ShowDialog creates it under the centre screen root; SuperAwake then builds every row from
 * the same row prefab and wires click handlers. Page rows store their PageNumber on the row
 * through DataManagerShortcuts so OnMenuClick and OnBattleClick can read it back, and use the
 * scene name as the row's GameObject name. Close, or Escape while no scene is loading, hides the
 * popup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BestHTTP;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Candy;
using ABResource;
using ABResourceBase;

public class TestGameMenu : PopupBoxBase
{

    public static void ShowDialog()
    {
        // Only one menu at a time: a child already named testMenu means it is open, so nothing is
        // created.
        if (SoltaRex.FindGameObjectByNameInAllChildren(GameObject.Find("UI Root/Screen_Center") , "testMenu"))
            return;

        GameObject go = Common.InstantiateDump("UI/GeneralUI/Prefabs/TestMenuLayer", GameObject.Find("UI Root/Screen_Center"), true);
        // This name is what the check above searches for.
        go.name = "testMenu";
        go.GetComponent<TestGameMenu>().Show(null, PopupBoxBase.PopupMode.ScaleOutbackWithAlpha);
    }

    #region from popbox
    static NGUIEventDelegate.EventParams onHomeClicked, onCloseClicked, onPhotoClicked, onLevelClicked, onExplorerClicked,onAdvBtnClick ;
    protected override void SuperAwake()
    {
        base.SuperAwake();

        // All rows are added under this UITable, which lays them out only when Reposition is
        // called at the end.
        UITable table = SoltaRex.FindGameObjectByNameInAllChildren(this.gameObject, "Table").GetComponent<UITable>();
        Dictionary<PageNumber, string> dic = Singleton<GameManager>.Instance.mPageNumberSceneDic;
        foreach(var item in dic){

            GameObject itemGo = SoltaRex.InstantiatePrefab("UI/GeneralUI/Prefabs/TestMenuSp" , table.gameObject);
            CandyUtils.ResetTransform(itemGo);
            UILabel lbl = SoltaRex.FindGameObjectByName(itemGo, "name").GetComponent<UILabel>();
            // PageNumber values compare by their enum order, so every page before P021 is marked
            // as training; OnMenuClick splits on the same bound.
            if (item.Key < PageNumber.P021)
            {
                lbl.text = "train:" + item.Value;
            }
            else
            {
                lbl.text = item.Value;
            }

            lbl.name = item.Value;
            UISprite itemSp = itemGo.GetComponent<UISprite>();
            // The label sits one depth above its row background so the text draws on top; every
            // row uses the same pair.
            itemSp.depth = 677;
            lbl.depth    = 678;
            // OnMenuClick reads sender.name back as the scene to load, so the row takes the scene
            // name.
            itemGo.name  = item.Value;
            // Stored on the row so the shared click handler can tell which page was tapped; it is
            // cast back to PageNumber there.
            DataManagerShortcuts.SaveUserData(itemGo, "PageNum", item.Key);
            itemGo.AddComponent<NGUIEventDelegate>().OnSingleClick += OnMenuClick;


        }

        {
            GameObject itemGo = SoltaRex.InstantiatePrefab("UI/GeneralUI/Prefabs/TestMenuSp" , table.gameObject);
            CandyUtils.ResetTransform(itemGo);
            UILabel lbl = SoltaRex.FindGameObjectByName(itemGo, "name").GetComponent<UILabel>();
            lbl.text = "Add Heart 10";
            lbl.name = "Add Heart 10";
            UISprite itemSp = itemGo.GetComponent<UISprite>();
            itemSp.depth = 677;
            lbl.depth    = 678;
            itemGo.name  = "Add Heart 10";
            itemGo.AddComponent<NGUIEventDelegate>().OnSingleClick += delegate(NGUIEventDelegate sender){
                // Reads the current count and writes it back plus 10; the Add LevelUpNum rows
                // below do the same with 10 and 1.
                Singleton<GameManager>.Instance.SetHeartNum(Singleton<GameManager>.Instance.GetHeartNum() + 10);
            };
        }

        {
            GameObject itemGo = SoltaRex.InstantiatePrefab("UI/GeneralUI/Prefabs/TestMenuSp" , table.gameObject);
            CandyUtils.ResetTransform(itemGo);
            UILabel lbl = SoltaRex.FindGameObjectByName(itemGo, "name").GetComponent<UILabel>();
            lbl.text = "Add LevelUpNum 10";
            lbl.name = "Add LevelUpNum 10";
            UISprite itemSp = itemGo.GetComponent<UISprite>();
            itemSp.depth = 677;
            lbl.depth    = 678;
            itemGo.name  = "Add LevelUpNum 10";
            itemGo.AddComponent<NGUIEventDelegate>().OnSingleClick += delegate(NGUIEventDelegate sender){
                Singleton<GameManager>.Instance.SetLevelUpNum(Singleton<GameManager>.Instance.GetLevelUpNum() + 10);
            };
        }

        {
            GameObject itemGo = SoltaRex.InstantiatePrefab("UI/GeneralUI/Prefabs/TestMenuSp" , table.gameObject);
            CandyUtils.ResetTransform(itemGo);
            UILabel lbl = SoltaRex.FindGameObjectByName(itemGo, "name").GetComponent<UILabel>();
            lbl.text = "Add LevelUpNum 1";
            lbl.name = "Add LevelUpNum 1";
            UISprite itemSp = itemGo.GetComponent<UISprite>();
            itemSp.depth = 677;
            lbl.depth    = 678;
            itemGo.name  = "Add LevelUpNum 1";
            itemGo.AddComponent<NGUIEventDelegate>().OnSingleClick += delegate(NGUIEventDelegate sender){
                Singleton<GameManager>.Instance.SetLevelUpNum(Singleton<GameManager>.Instance.GetLevelUpNum() + 1);
            };
        }

        {
            GameObject itemGo = SoltaRex.InstantiatePrefab("UI/GeneralUI/Prefabs/TestMenuSp" , table.gameObject);
            CandyUtils.ResetTransform(itemGo);
            UILabel lbl = SoltaRex.FindGameObjectByName(itemGo, "name").GetComponent<UILabel>();
            lbl.text = "Unlock All";
            lbl.name = "Unlock All";
            UISprite itemSp = itemGo.GetComponent<UISprite>();
            itemSp.depth = 677;
            lbl.depth    = 678;
            itemGo.name  = "Unlock All";
            itemGo.AddComponent<NGUIEventDelegate>().OnSingleClick += delegate(NGUIEventDelegate sender){
                // Marks the in-app item of the GetAll store template as bought, then has the store
                // raise its purchase callback so listeners can react.
                SoltaRex.SetInAppPurchased(StoreTemplate.Tem("GetAll").IapId, true);
                Store.NotifyPurchasedCallback();
            };
        }

        {
            GameObject itemGo = SoltaRex.InstantiatePrefab("UI/GeneralUI/Prefabs/TestMenuSp" , table.gameObject);
            CandyUtils.ResetTransform(itemGo);
            UILabel lbl = SoltaRex.FindGameObjectByName(itemGo, "name").GetComponent<UILabel>();
            lbl.name = "Time Scale";
            UISprite itemSp = itemGo.GetComponent<UISprite>();
            itemSp.depth = 677;
            lbl.depth    = 678;
            itemGo.name  = "Time Scale";

            // The label names the scale the next tap will set, not the current one: at timeScale 1
            // it reads X2 with now 1, and one tap sets 2 and shows X5 with now 2.
            lbl.text = "Time Scale X" + GetNextTimeScale() + " #now:" + Time.timeScale;
            itemGo.AddComponent<NGUIEventDelegate>().OnSingleClick += delegate(NGUIEventDelegate sender){
                Time.timeScale = GetNextTimeScale();
                lbl.text = "Time Scale X" + GetNextTimeScale() + "#now:" + Time.timeScale;
            };
        }

        {
            GameObject itemGo = SoltaRex.InstantiatePrefab("UI/GeneralUI/Prefabs/TestMenuSp" , table.gameObject);
            CandyUtils.ResetTransform(itemGo);
            UILabel lbl = SoltaRex.FindGameObjectByName(itemGo, "name").GetComponent<UILabel>();
            lbl.text = "Finsh Game";
            lbl.name = "Finsh Game";
            UISprite itemSp = itemGo.GetComponent<UISprite>();
            itemSp.depth = 677;
            lbl.depth    = 678;
            itemGo.name  = "Finsh Game";
            itemGo.AddComponent<NGUIEventDelegate>().OnSingleClick += delegate(NGUIEventDelegate sender){
            };
        }

        //Delete Save
        {
            GameObject itemGo = SoltaRex.InstantiatePrefab("UI/GeneralUI/Prefabs/TestMenuSp" , table.gameObject);
            CandyUtils.ResetTransform(itemGo);
            UILabel lbl = SoltaRex.FindGameObjectByName(itemGo, "name").GetComponent<UILabel>();
            lbl.text = "Delete Settting";
            lbl.name = "Delete Settting";
            UISprite itemSp = itemGo.GetComponent<UISprite>();
            itemSp.depth = 677;
            lbl.depth    = 678;
            itemGo.name  = "Delete Settting";
            itemGo.AddComponent<NGUIEventDelegate>().OnSingleClick += delegate(NGUIEventDelegate sender){

                // Clears all PlayerPrefs and then recursively deletes the whole persistentDataPath
                // folder, if it exists.
                PlayerPrefs.DeleteAll();
                if (Directory.Exists(Application.persistentDataPath))
                    Directory.Delete(Application.persistentDataPath, true); 
            };
        }

        List<PageNumber> battlePageNumberList;
        // Only pages in this list and also present in the scene dictionary get a battle row.
        List<PageNumber> battle_wordPageNumberList = new List<PageNumber>{PageNumber.P001,
                                                            PageNumber.P003,
                                                            PageNumber.P005,
                                                            PageNumber.P007,
                                                            PageNumber.P009,
                                                            PageNumber.P011};


        battlePageNumberList = battle_wordPageNumberList;

        foreach(var item in dic){
            if(!battlePageNumberList.Contains(item.Key))
                continue;
            GameObject itemGo = SoltaRex.InstantiatePrefab("UI/GeneralUI/Prefabs/TestMenuSp" , table.gameObject);
            CandyUtils.ResetTransform(itemGo);
            UILabel lbl = SoltaRex.FindGameObjectByName(itemGo, "name").GetComponent<UILabel>();
            lbl.text = "battle:" + item.Value;


            lbl.name = item.Value;
            UISprite itemSp = itemGo.GetComponent<UISprite>();
            itemSp.depth = 677;
            lbl.depth    = 678;
            itemGo.name  = item.Value;
            DataManagerShortcuts.SaveUserData(itemGo, "PageNum", item.Key);
            itemGo.AddComponent<NGUIEventDelegate>().OnSingleClick += OnBattleClick;
        }


        // Needed after adding children so the table lays out the new rows.
        table.Reposition();

        GameObject closeButton = SoltaRex.FindGameObjectByNameInAllChildren(this.gameObject , "Close");
        // Hides the popup through the same Hide call as Escape in LateUpdate.
        closeButton.AddComponent<NGUIEventDelegate>().OnSingleClick += OnCloseClick;
    }

    /// <summary>
    /// Handles taps on page rows: pages before P021 start a training game through GameManager,
    /// later pages load the scene named by the row, passing the Loading2 transition and 1f to
    /// GotoScene.
    /// </summary>
    void OnMenuClick(NGUIEventDelegate sender){
        string name = sender.name;
        PageNumber pageNum = (PageNumber)DataManagerShortcuts.GetUserData(sender.gameObject , "PageNum");

        if(pageNum < PageNumber.P021){
            Singleton<GameManager>.Instance.SetGameInfo(pageNum , GameManager.GameType.Training);
            Singleton<GameManager>.Instance.PlayOrFinishGame();
        }else{
            LoadingScene.GotoScene(sender.name, "Loading2", 1f);
        }
    }


    /// <summary>
    /// Battle rows always start a Battle game for the stored page, whatever its number.
    /// </summary>
    void OnBattleClick(NGUIEventDelegate sender){
        string name = sender.name;
        PageNumber pageNum = (PageNumber)DataManagerShortcuts.GetUserData(sender.gameObject , "PageNum");

        Singleton<GameManager>.Instance.SetGameInfo(pageNum , GameManager.GameType.Battle);
        Singleton<GameManager>.Instance.PlayOrFinishGame();
    }

    void OnCloseClick(NGUIEventDelegate sender){
        this.gameObject.GetComponent<TestGameMenu>().Hide(null, true);
    }

    void LateUpdate(){
        // Ignored while LoadingScene reports a load in progress, so Escape cannot hide the menu
        // mid-transition.
        if (Input.GetKeyUp(KeyCode.Escape) && !LoadingScene.IsLoading) {
            this.gameObject.GetComponent<TestGameMenu>().Hide(null, true);
        }
    }

    /// <summary>
    /// Steps the time scale through 1, 2, 5, 10 and back to 1. The current scale is cut to an int
    /// first, so 2.7 counts as 2 and gives 5; any value outside the cycle, such as 0.5 cut to 0,
    /// comes back unchanged.
    /// </summary>
    int GetNextTimeScale(){

        int next = (int)Time.timeScale;
        if(next == 1){
            next = 2;
        }else if(next == 2){
            next = 5;
        }else if(next == 5){
            next = 10;
        }else if(next == 10){
            next = 1;
        }

        return next;
    }
    #endregion

}
