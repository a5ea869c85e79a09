/*
 * Wraps GameCenterManager for Game Center sign-in, achievements and leaderboards. InitAndLogin
 * subscribes to the manager's events, stores the caller's callback and starts initialization.
 * OnAuthFinished then copies the player's identity into gc_Info and reports through that callback
 * with eLoginType.TYPE_GAMECENTER. The achievement and leaderboard methods pass straight through
 * to GameCenterManager.
 */
using Assets.Scripts.Cores.Interfaces;
using UnityEngine;

    public class iOSGameCenterManager : MonoBehaviour
    {
        public class GameCenterAccount
        {
            public string ID = string.Empty;
            public string Alias = string.Empty;
            public string DisplayName = string.Empty;
        }

        /// <summary>
        /// Only one pending login callback is kept, and each call to InitAndLogin replaces it.
        /// </summary>
        private Delegate_PlatformLogin loginCallback = null;
        /// <summary>
        /// This is filled only on a successful authentication. AccountInfo returns null instead
        /// whenever the player is not authenticated.
        /// </summary>
        private GameCenterAccount gc_Info = new GameCenterAccount();
        public GameCenterAccount AccountInfo
        {
            get
            {
                if (GameCenterManager.IsPlayerAuthenticated == false)
                    return null;

                return gc_Info;
            }
        }

        public bool IsAuthenticated
        {
            get
            {
                return GameCenterManager.IsPlayerAuthenticated;
            }
        }

        #region Monobehaivor Func...
        void Start()
        {

        }

        void Update()
        {

        }

        void Destory()
        {
            // Removes the four handlers that InitAndLogin adds.
            GameCenterManager.OnAuthFinished -= OnAuthFinished;
            GameCenterManager.OnAchievementsLoaded -= OnAchievementsLoaded; 
            GameCenterManager.OnAchievementsProgress -= OnAchievementsProgress;
            GameCenterManager.OnAchievementsReset -= OnAchievementsReset;
        }
        #endregion

        public void InitAndLogin(Delegate_PlatformLogin callback)
        {
            Debug.Log("게임센터 로그인 시작");
            GameCenterManager.OnAuthFinished += OnAuthFinished;
            GameCenterManager.OnAchievementsLoaded += OnAchievementsLoaded;
            GameCenterManager.OnAchievementsProgress += OnAchievementsProgress;
            GameCenterManager.OnAchievementsReset += OnAchievementsReset;

            if (loginCallback != null) loginCallback = null;
            loginCallback = callback;

            // The callback must be stored before Init, because the auth result is delivered to
            // OnAuthFinished, which calls loginCallback.
            GameCenterManager.Init();
        }



    private void OnAuthFinished(SA.Common.Models.Result result)
    {
        Debug.Log("게임센터 로그인 결과");
        if (result.IsSucceeded)
        {
            Debug.Log("Player.Id: " + GameCenterManager.Player.Id);
            Debug.Log("Player.Id: " + GameCenterManager.Player.Alias);
            Debug.Log("Player.Id: " + GameCenterManager.Player.DisplayName);
            gc_Info.ID = GameCenterManager.Player.Id;
            gc_Info.Alias = GameCenterManager.Player.Alias;
            gc_Info.DisplayName = GameCenterManager.Player.DisplayName;

            // A successful login passes an empty message.
            loginCallback(eLoginType.TYPE_GAMECENTER, true, string.Empty);
        }
        else
        {
            IOSNativePopUpManager.showMessage("Game Center ", "Player authentication failed\n" + result.Error.Code + ": " + result.Error.Message);
            // A failure shows a native popup and passes the message as "code: message".
            loginCallback(eLoginType.TYPE_GAMECENTER, false, result.Error.Code + ": " + result.Error.Message);
        }
    }

    private void OnAchievementsLoaded(SA.Common.Models.Result result)
    {
        if (result.IsSucceeded)
        {
            Debug.Log("Achievemnts was loaded from IOS Game Center");

            foreach (GK_AchievementTemplate tpl in GameCenterManager.Achievements)
            {
                Debug.Log(tpl.Id + ":  " + tpl.Progress);
            }
        }
    }
    private void RegisterAchievement()
    {
        
    }

    public void ShowAchievementList ()
    {
        GameCenterManager.ShowAchievements();
    }

    public void UpdateAchievement(string aID, float addProgress)
    {
        // The increment is added to the current progress before submitting. For example, a current
        // progress of 40 plus 10 submits 50.
        float progress = GameCenterManager.GetAchievementProgress(aID) + addProgress;
        GameCenterManager.SubmitAchievement(progress, aID);
    }

    private void OnAchievementsProgress(GK_AchievementProgressResult resut)
    {

    }

    public void ResetAchievements()
    {
        GameCenterManager.ResetAchievements();
    }

    private void OnAchievementsReset(SA.Common.Models.Result result)
    {

    }


    public void ShowLeaderboardList()
    {
        GameCenterManager.ShowLeaderboards();
    }
    public void ShowLeaderboard(string id)
    {
        GameCenterManager.ShowLeaderboard(id);
    }

}
