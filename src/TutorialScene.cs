/*
 * Sets up and launches the training-mode tutorial match. Initialize shows the loading UI and
 * starts a coroutine that sets the mode, saves the tutorial index, builds a battle room from
 * factory item 2, and equips a fixed skill. If saving the equipment succeeds, the scene changes to
 * the battle's map with the in-game script; otherwise it returns to the lobby.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Commands;
using Assets.Scripts.Cores.Scenes;
using Assets.Scripts.Scenes;
using Assets.Scripts.UI;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialScene : BaseScene
{
    public static bool IsShowMovie { get; set; }
    static string MOVIE_FILENAME = "SFM_Intro.mp4";

    protected override void Awake()
    {
        base.Awake();
    }

    public override void Release()
    {
        base.Release();
    }

    public override void Initialize()
    {
        base.Initialize();

        if (IsShowMovie)
        {
            PlayTutorial();
        }
        else
        {
            PlayTutorial();
        }
    }

    /// <summary>
    /// 불필요한 매니저 호출하는 곳, 대책없이 LateUpdate에 넣음
    /// </summary>
    private void LateUpdate()
    {
        // Runs every frame after updates, passing an empty message and false to the load-wait UI.
        Core.Presenter.Get<UI_BeforeLoadBundle>().SetMsg_LoadWaitUI(string.Empty, false);
    }


    IEnumerator PlayTutorial_WithMovie()
    {
        yield return StartCoroutine(MoviePlayer.Play(MOVIE_FILENAME, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFill));
        PlayTutorial();
    }

    void PlayTutorial()
    {
        UIUtil.ShowLoadingUI(true);
        StartCoroutine(_StartTutorialScene());
    }


    IEnumerator _StartTutorialScene()
    {
        Core.Singleton.Get<GameRegistry>().SetGameMode( jalvoLiaMode.Training_Mode );
        Core.Presenter.Get<SFManager>().SaveTutorialIndex(99999);

        // 방정보 셋해준담.
        Registry.BattleRoom = new BattleRoom();
        Registry.BattleRoom.DFBattleInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfBattleInfo>(2);


        // 스킬을 정식작업하기 전에,,, 튜토리얼 Scene에서 그냥 강제처리한담.... ( 하드코딩 )
        string itemCode = "KZ200001"; // 각 UserInterface의 lvDetail.GetIncludeCode()
        // The callback decides the next scene: false returns to the lobby, and true starts the
        // match.
        yield return StartCoroutine(EquipSkill(itemCode, string.Empty, string.Empty, (bool bResult) =>
        {
            if( bResult == false )
                Core.PushCommand( new TransitionSceneCommand(Scene.Lobby.ToString()) );
            else
                GameStart();
        }) );

    }


    void GameStart()
    {
        // The transition targets the map scene named in the battle info, and the in-game scene
        // script is attached before the command is pushed.
        var sceneCommand = new TransitionSceneCommand(Registry.BattleRoom.DFBattleInfo.strSceneName);
        sceneCommand.CommandScript(Scene.InGame.ToString());
        Core.PushCommand(sceneCommand);
    }


    /// <summary>
    /// Initializes the master lobby player's skills, then saves the three codes under the current
    /// save index and passes the save result to onComplete. Empty codes are passed on as given.
    /// </summary>
    public IEnumerator EquipSkill(string codeA, string codeB, string codeC, System.Action<bool> onComplete)
    {
        int saveSkillIndex = Util.GetSaveSkillIndex();

        GameRegistry registry = Core.Singleton.Get<GameRegistry>();
        LobbyPlayer myPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Master);
        myPlayer.InitUserItemSkill(Core.Singleton.Get<GameRegistry>().User, registry.ModeInfo);

        yield return StartCoroutine(Core.Presenter.Get<SFManager>().SaveSkillEquipInfo(saveSkillIndex, codeA, codeB, codeC,
             delegate (bool bSuccess)
            {
                onComplete.Invoke(bSuccess);
            }
        ));
    }
}
