// The host's part of the popup prefabs that GlobalUI holds: the widgets whose number the prefab
// decides (tabs, grids, buttons), which a blank popup cannot guess.
using UnityEngine;

public static class Popups
{
    /// <summary>
    /// Adds the popups to the object carrying GlobalUI, inactive until they are opened.
    /// </summary>
    public static void Build(Transform globalUI)
    {
        BuildChat(globalUI);
        BuildMatchMaking(globalUI);
        BuildRewardWindow(globalUI);
        BuildAttendance(globalUI);
    }

    // The reward window: its two layouts (one reward, a list of rewards) of reward slots, and
    // its OK buttons.
    private static void BuildRewardWindow(Transform globalUI)
    {
        Pop_SingleGetWnd reward = Popup<Pop_SingleGetWnd>(EPopUpMenu.POP_SingleGetWnd, globalUI);
        reward.objGetWndType = new GameObject[2];
        reward.bt_ok = new UIButton[2];
        for (int i = 0; i < 2; i++)
        {
            reward.objGetWndType[i] = Child("Window" + i, reward.transform);
            reward.objGetWndType[i].AddComponent<UIGrid>();
            for (int j = 0; j < 10; j++)
            {
                GlobalUI.AddBlankWidgets(Child("Slot" + j, reward.objGetWndType[i].transform).AddComponent<PopMailRewardItem>());
            }
            reward.bt_ok[i] = Child("OK" + i, reward.transform).AddComponent<UIButton>();
        }
        GlobalUI.AddBlankWidgets(reward);
    }

    // The daily attendance calendar: a cell a day.
    private static void BuildAttendance(Transform globalUI)
    {
        PopAttendance attendance = Popup<PopAttendance>(EPopUpMenu.POP_Attendance, globalUI);
        attendance.Items = new AttendanceItem[7];
        for (int i = 0; i < attendance.Items.Length; i++)
        {
            attendance.Items[i] = Child("Day" + (i + 1), attendance.transform).AddComponent<AttendanceItem>();
            GlobalUI.AddBlankWidgets(attendance.Items[i]);
        }
        GlobalUI.AddBlankWidgets(attendance);
    }

    // The lobby chat: a tab and a scrolled grid of lines for each chat type (all, clan, whisper).
    private static void BuildChat(Transform globalUI)
    {
        PopChat chat = Popup<PopChat>(EPopUpMenu.POP_Chat, globalUI);
        chat.objTypeToggle = new UIToggle[3];
        chat.objGrid = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            chat.objTypeToggle[i] = Child("Tab" + i, chat.transform).AddComponent<UIToggle>();
            GameObject scroll = Child("Scroll" + i, chat.transform);
            scroll.AddComponent<UIScrollView>();
            chat.objGrid[i] = Child("Grid", scroll.transform);
            chat.objGrid[i].AddComponent<UIGrid>();
            chat.objGrid[i].AddComponent<LobbyGrid>();
        }
        GlobalUI.AddBlankWidgets(chat);
        chat.uiInput.label = chat.uiInputField;
    }

    // The matchmaking wait: one cancel button.
    private static void BuildMatchMaking(Transform globalUI)
    {
        PopMatchMaking matchMaking = Popup<PopMatchMaking>(EPopUpMenu.POP_MatchMaking, globalUI);
        matchMaking.uiCancel_btn = new[] { Child("Cancel_Bt", matchMaking.transform).AddComponent<UIButton>() };
        GlobalUI.AddBlankWidgets(matchMaking);
    }

    private static T Popup<T>(EPopUpMenu menu, Transform globalUI) where T : PopUpPage
    {
        GameObject go = Child(menu.ToString(), globalUI);
        go.SetActive(false);
        go.AddComponent<PopUpEnum>().pop = menu;
        return go.AddComponent<T>();
    }

    private static GameObject Child(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }
}
