using UnityEngine;

using Assets.Scripts.Cores;

/// <summary>
/// 하단 Main 스킬 메뉴에서 스킬 아이콘을 선택했을 때 열리는 
/// Menu와는 다르므로 모든 함수와 클래스를 다시 만들어 줘야 한다.
/// </summary>
public class POP_SkillSetting : PopUpPage
{
	public static POP_SkillSetting instance = null;

	void Awake()
    {        
        // Only the first instance becomes the static one.
        if (instance == null)
            instance = this;
        bPopUpOpen = true;
    }

	public Skill_Tab skillTab;

	#region popupPage override
	public override void EnterPopUp() 
	{
		base.EnterPopUp();
		skillTab.Init();


		RefreshUI( );
	}

	public override void ClosePopUp() 
	{
		// Resets the popup's tween if there is one, then closes through GlobalUI by menu ID
		// instead of base.ClosePopUp.
		if ( ((TweenHelper)base.GetComponent<TweenHelper>()) != null )
			base.GetComponent<TweenHelper>().Reset();

        if (GlobalUI.instance != null)
		    GlobalUI.instance.PopUpClose(EPopUpMenu.POP_SkillSetting);
	}
	#endregion 

	public void RefreshUI(  )   
	{
        skillTab.RefreshUI();
	}

	public void OnClick_Close()
	{
		ClosePopUp();
	}
}
