using UnityEngine;
using System;
using System.Collections.Generic;

public class ConsoleCommand : Assets.Scripts.Cores.Presenter
{
    /// <summary>
    /// 개발 편의성을 위한 콘솔창 띄우기의 명령어
    /// </summary>
    const string _COMMAND_CONSOLE_WINDOWS = "cmd.c";

    /// <summary>
    /// 개발 편의성을 위한 메모리 트래킹의 명령어
    /// </summary>
    const string _COMMAND_MEMORY_TRACKING = "cmd.mt";

    /// <summary>
    /// 커맨드 라인 창 활성화 여부
    /// </summary>
    bool _editControlVisible;

    /// <summary>
    /// 커맨드 라인 창의 Width size
    /// </summary>
    int _width;

    /// <summary>
    /// 문자열 입력 편집이 가능한 TextField의 입력 값
    /// </summary>
    string _editText = string.Empty;

    /// <summary>
    /// 커맨드 라인 창의 x 좌표
    /// </summary>
    int _x;

    /// <summary>
    /// 명령어 리스트
    /// </summary>
    Dictionary<string, string> _commands;

    /// <summary>
    /// 커맨드 라인창 초기화
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        _editControlVisible = false;
        _editText = string.Empty;
        // Window is one third of the screen width, centred horizontally. For a 1920 wide screen,
        // the width is 639 and x is 640.
        _width = (int)(Screen.width * 0.3333f);
        _x = (int)((Screen.width * 0.5f) - (_width) * 0.5f);

        _commands = new Dictionary<string, string>();
        // The dictionary key is the help text and the value is the typed command, so keys must
        // stay unique descriptions. The help list prints "value : key".
        _commands.Add("Console development windows", _COMMAND_CONSOLE_WINDOWS);
        _commands.Add("Memory tracking", _COMMAND_MEMORY_TRACKING);
    }

    /// <summary>
    /// 텍스트 필드 형식의 커맨드 처리
    /// </summary>
    /// <param name="windowID"></param>
    void _ConsoleTextWindows(int windowID)
    {
        // Return is checked before the TextField is drawn, because the TextField would otherwise
        // consume the key event. Submitting also hides the box, so the window closes on every
        // Enter, even an empty one.
        if (Event.current.type.Equals(EventType.KeyDown) &&
            GUI.GetNameOfFocusedControl().Equals("input") &&
            Event.current.keyCode.Equals(KeyCode.Return))
        {
            _editControlVisible = false;

            if (_editText.Length > 0)
            {
                _SubmitInputValue();
            }
        }

        GUI.SetNextControlName("input");
        _editText = GUILayout.TextField(_editText);

        // Focus is only pulled back when no control has it, so the box grabs the keyboard on its
        // first draw without fighting other named controls.
        if (GUI.GetNameOfFocusedControl().Equals(string.Empty))
        {
            GUI.FocusControl("input");
        }

        foreach (var element in _commands)
        {
            GUILayout.Label(element.Value + " : " + element.Key);
        }
    }

    /// <summary>
    /// 커맨드 라인 창 출력
    /// </summary>
    void OnGUI()
    {
        if (_editControlVisible)
        {
            GUILayout.Window(1001, new Rect(_x, 0, _width, 0), _ConsoleTextWindows, "Console command");
        }
    }

    /// <summary>
    /// 외부로부터 업데이트 갱신
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.BackQuote))
        {
            _editControlVisible = true;
        }
    }

    /// <summary>
    /// 커맨드 데이터 갱신
    /// </summary>
    void _SubmitInputValue()
    {
        // Only an exact, case-sensitive match on a command string does anything. Unknown text is
        // silently discarded and the field is still cleared.
        foreach (var element in _commands)
        {
            if (_editText.Equals(element.Value))
            {
                switch (element.Value)
                {
                    case _COMMAND_CONSOLE_WINDOWS:
                        {
                            Console.GUI.Enable = !(Console.GUI.Enable);
                        }
                        break;

                    case _COMMAND_MEMORY_TRACKING:
                        {
                            Console.Memory.Enable = !(Console.Memory.Enable);
                        }
                        break;
                }
                break;
            }
        }

        _editText = string.Empty;
    }
}
