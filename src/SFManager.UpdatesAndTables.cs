/*
 * Refreshes user data from the server in a fixed order, holds purchase, attendance and lobby-step
 * state, and turns item codes, experience values and cartridge parameters into lookups in the
 * GameFactory tables. UpdateList runs the refresh coroutines one at a time and stops at the first
 * failure. The SetBuyItemId overloads fill the fields read by GetBuyItemInfo, GetBuyItemId and
 * GetBuyItemCnt, using GetStoreInfo and GetShopInfo to pick entries that are on sale now and match
 * the active market code. Cartridge lookups build numeric factory indexes from set, grade and
 * level, and the experience helpers search the dfExpTableInfo arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Interfaces;
using Assets.Scripts.Utility;
using UnityEngine;
using Protocol;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

public partial class SFManager : Presenter, IInitializer
{
	/// <summary>
	/// Runs one refresh per code in the list as nested coroutines. Each StartCoroutine is awaited,
	/// so each request finishes before the next code is handled. Codes: 1 weapons, 2 characters, 3
	/// no request, 4 item inventory, 5 equipment, 6 clan.
	/// </summary>
	public IEnumerator UpdateList( List<int> updatelist )
	{
		// Carries over between iterations. A code with no branch leaves the previous result in
		// place, so a list sorted to [0, 2] breaks at once on 0, because isSuccess is still false.
		bool isSuccess = false;

		// Ascending sort fixes the refresh order whatever order callers add codes in, e.g. [5, 1,
		// 4] runs as weapons, inventory, equipment. Duplicates stay in and run twice.
		updatelist.Sort( 
			delegate(int a, int b) 
			{  return a.CompareTo(b); } );

		for( int i = 0; i < updatelist.Count; ++i )
		{
			if( updatelist[i] == 1 )
			{
				// The cached weapon inventory is cleared before the fetch, so a failed fetch
				// leaves it empty rather than stale.
				Core.Singleton.Get<GameRegistry>().User.Clear( Assets.Scripts.User.InvenDataClearType.Clear_WeaponInven );
				yield return StartCoroutine( Core.Presenter.Get<SFManager>().GetWeaponInfo( (bool bSuccess) =>
				{
					if( !bSuccess )
					{
						Debug.LogError( "PopMail.UpdateList() - GetWeaponInfo() or GetInvenInfo() Error." );
					}
					isSuccess = bSuccess;
				}));
			}
            // 캐릭터 정보 갱신
			else if( updatelist[i] == 2 )
			{
				yield return StartCoroutine( Core.Presenter.Get<SFManager>().GetCharacterInfo( (bool bSuccess) =>
				{
					if( !bSuccess )
					{
						Debug.LogError( "PopMail.UpdateList() - GetCharacterInfo() or GetInvenInfo() Error." );
					}
					isSuccess = bSuccess;
				}));
			}
			else if( updatelist[i] == 3 )
			{
                // No request is made. The code only counts as a success so the loop goes on.
                isSuccess = true;
			}
            // 아이템 정보 갱신
			else if( updatelist[i] == 4 )
			{
				// Only the item inventory is cleared here. Equipment (code 5) is fetched without
				// clearing anything.
				Core.Singleton.Get<GameRegistry>().User.Clear( Assets.Scripts.User.InvenDataClearType.Clear_ItemInven );
				yield return StartCoroutine( Core.Presenter.Get<SFManager>().GetInvenInfo( (bool bSuccess) =>
				{
					if( !bSuccess )
					{
						Debug.LogError( "PopMail.UpdateList() - GetInvenInfo() or GetInvenInfo() Error." );
					}
					// Set to true whatever bSuccess is, so a failed inventory fetch is logged but
					// does not stop the later codes.
					isSuccess = true;
				}));
			}
            // 장비 정보 갱신
			else if( updatelist[i] == 5 )
			{
				yield return StartCoroutine( Core.Presenter.Get<SFManager>().GetEquipInfo( (bool bSuccess) =>
				{
					if( !bSuccess )
					{
						Debug.LogError( "PopMail.UpdateList() - GetEquipInfo() Error." );
					}
					isSuccess = bSuccess;
				}));
            }
            // Clan 정보 갱신
            else if (updatelist[i] == 6)
            {
                // The clan refresh goes through WebProtocols rather than SFManager, but it is
                // awaited and checked in the same way.
                yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetMyClanInfo_Simple((bool bSuccess) =>
					{
						if (!bSuccess)
						{
							Debug.LogError("PopMail.UpdateList() - GetEquipInfo() Error.");
						}
						isSuccess = bSuccess;
					}));
            }

			// The first failed step ends the loop. Codes that sort after it are not refreshed,
			// e.g. [1, 5] with a failed weapon fetch never asks for equipment.
			if( !isSuccess )	
			{
				break;
			}
		}
        // Empties the caller's list whether the loop finished or broke early, so the same list can
        // be refilled for the next run.
        updatelist.Clear();
	}

	public void SetPackageItemInfo( stPackageInfo data )
	{
		_packageItemInfo.Add( data );				//일단 무조건 추가시킨다.
	}

	public void ClearPackageItemInfo( )
	{
		_packageItemInfo.Clear();
	}

	public stPackageInfo GetPackageItemInfo( int index )
	{
		// Returns null when the index is at or past the end, e.g. index 3 with 3 stored entries.
		if( _packageItemInfo.Count < index + 1 )
		{
			return null;
		}
		return _packageItemInfo[index];
	}

	public void SetDisassembleInfo( WeaponDisassembleInfo data )
	{
		_weapondDisassembleinfo.Add( data );
	}

	public void ClearDisassembleInfo( )
	{
		_weapondDisassembleinfo.Clear();
	}

	/// <summary>
	/// Scans every attendance entry. iUserAttendanceLevel ends up as the last entry's user_level,
	/// and iLastAttendanceDate as the highest attendance_count among attended entries.
	/// </summary>
	public void SetAttendaceInfo()
	{
		for( int i = 0; i < _attendanceInfo.Count; ++i )
		{
			iUserAttendanceLevel = _attendanceInfo[i].user_level;			//출석일 보상 레벨을 셋팅해준다.

			//출석한 날짜가 가장 큰 날짜를 가져온다.
			if( _attendanceInfo[i].attended == 1 )
			{
				// Compared against the current field value, which is not reset here, so the stored
				// date never drops across calls. Entries 1, 2, 3 attended after an earlier 5 leave
				// it at 5.
				if( _attendanceInfo[i].attendance_count > iLastAttendanceDate )
				{
					iLastAttendanceDate = _attendanceInfo[i].attendance_count;
				}
			}
		}
	}

	/// <summary>
	/// Same maximum search as SetAttendaceInfo, applied to the continuous-attendance list and its
	/// own field.
	/// </summary>
	public void SetAttendaceContinueInfo()
	{
		for( int i = 0; i < _attendanceContinueInfo.Count; ++i )
		{
			//출석한 날짜가 가장 큰 날짜를 가져온다.
			if( _attendanceContinueInfo[i].attended == 1 )
			{
				if( _attendanceContinueInfo[i].attendance_count > iLastAttendanceContinueDate )
				{
					iLastAttendanceContinueDate = _attendanceContinueInfo[i].attendance_count;
				}
			}
		}
	}

	public ELobbyPage GetCurrentPage()
	{
		return currentPage;
	}

	public void SetCurrentPage( ELobbyPage page )
	{
		currentPage = page;
	}
	

	public bool GetActStep()
	{
		return bActStep;
	}

	public void SetActStep( bool set )
	{
		bActStep = set;
	}

	public bool GetNextStep()
	{
		return bNextStep;
	}

	public void SetNextStep( bool set )
	{
		bNextStep = set;
	}

	/// <summary>
	/// This overload keeps any SelectShopInfo and selectBuyInfo set earlier, and it forces the
	/// count to 1.
	/// </summary>
	public void SetBuyItemId( int itemid )
	{
		iBuyItemId = itemid;
		iBuyItemCnt = 1;
	}

	public void SetBuyItemId( int itemid, int cnt )
	{
		// Both selections are cleared, so GetBuyItemInfo and GetBuyItemShopInfo return null after
		// this overload.
		SelectShopInfo = null;
		selectBuyInfo = null;
		iBuyItemId = itemid;
		iBuyItemCnt = cnt;
	}

	public void SetBuyItemId( dfShopInfo info, int itemid, int cnt )
	{
		SelectShopInfo = info;
		// The store entry is matched by the numeric part of the shop item code plus its item
		// count, and it must be on sale now (see GetStoreInfo).
		stStoreInfo storeinfo = GetStoreInfo( info.strItemCode, info.iItemCount );
		if( storeinfo == null )
		{
			// SelectShopInfo has already been replaced, but selectBuyInfo, id and count keep their
			// earlier values when no store entry matches.
			return;
		}
		stBuyInfo buyInfo = new stBuyInfo( info.strDescription, itemid, info.iItemCount, info.iSellPrice, storeinfo.market_product_id, storeinfo.market_code );
		selectBuyInfo = buyInfo;
		iBuyItemId = itemid;
		iBuyItemCnt = cnt;
	}

	public bool SetBuyItemId( stPromotionItem info, int itemid, int cnt )
	{
		string itemname = String.Empty;

		// All three lookups run before the null check. Only a missing store entry makes the
		// purchase fail; the shop and item entries only supply the display name.
		stStoreInfo storeinfo = GetStoreInfo( itemid, cnt );
		dfShopInfo shopInfo = GetShopInfo( itemid, cnt );
		dfItemInfo itemInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(itemid);

		if( storeinfo == null )
		{
			return false;
		}

		// Name priority: shop description, then the item's representative name, then a generated
		// label that contains the id.
		if( shopInfo != null )
		{
			itemname = shopInfo.strDescription;
		}
		else if( itemInfo != null )
		{
			itemname = itemInfo.strRepresentName;
		}
		else
		{
			itemname = "특별 패키지[" + itemid + "]";
		}

		// Price, effect and market data come from the store entry, not from the promotion
		// argument, which is not read here.
		stBuyInfo buyInfo = new stBuyInfo( itemname, storeinfo.itemid, storeinfo.effect, storeinfo.price, storeinfo.market_product_id, storeinfo.market_code );
		if( buyInfo == null ) 
		{
			return false;
		}
		selectBuyInfo = buyInfo;
		iBuyItemId = itemid;
		iBuyItemCnt = cnt;
		return true;
	}

	public stBuyInfo GetBuyItemInfo()
	{
		return selectBuyInfo;
	}

	public int GetBuyItemId()
	{
		return iBuyItemId;
	}

	public int GetBuyItemCnt()
	{
		return iBuyItemCnt;
	}

	public dfShopInfo GetBuyItemShopInfo()
	{
		return SelectShopInfo;
	}

	public void SetBuyItemSelltype( int selltype )
	{
		iSellType = selltype;
	}

	public void SetBuyItemAreaCode( int cd )
	{
		iAreaCD = cd;
	}

	public void StartWebProtocol()
	{
		// Resets the flag that GetWebProtocol returns to false.
		bProtocolEnd = false;
	}

	public bool GetWebProtocol()
	{
		return bProtocolEnd;
	}
	

	//튜토 클리어 했을때, 클리어도를 저장해준다
	public void SaveClearRate( int rate )
	{
		iClearRate = rate;
	}

	public int GetClearRate()
	{
		return iClearRate;
	}


	/// <summary>
	/// 웨폰 코드에 따른 팩토리 인덱스 리턴.
	/// </summary>
	static public int GetFactoryIndexFromItemCode( string itemCode )
	{
		return itemCode.GetFactoryIndexFromItemCode();
	}

	/// <summary>
	/// 아이템 코드에 해당하는 팩토리 아이템 반환.
	/// </summary>
	static public T ItemCodeToFactoryItem<T>( string itemCode )
	{
		return itemCode.ItemCodeToFactoryItem<T>();
	}

	static public string GetItemtypeFromItemCode( string code )
	{
		// Returns the first two characters in upper case, e.g. "ar1001" gives "AR", the form
		// ParseWeaponType expects. Codes shorter than two characters throw from Substring.
		return code.Substring(0,2).ToUpper();
	}

	//경험치표 테이블에서 남은 경험치 구하기
	public int GetLeftExpFromExpTable( EExpType exptype, int exp )
	{
		try
		{
			// Any exception in the lookup or indexing, such as a missing table or an empty array,
			// is swallowed, and the method returns 0.
			dfExpTableInfo table = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfExpTableInfo>( (int)exptype );

			if( table.Table[table.Table.Length-1].exp < exp )
				return 0;
			
			// Experience left to the last entry of Table, e.g. a last value of 5000 and exp 3200
			// give 1800. Values past the end give 0.
			return table.Table[table.Table.Length-1].exp - exp;
		}
		catch {}
		return 0;
	}

	public int GetLeftExpFromExpTable( EExpType exptype, int exp, int level )
	{
		try
		{
			dfExpTableInfo table = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfExpTableInfo>( (int)exptype );

			if( table.Table[table.Table.Length-1].exp < exp )
				return 0;
			
			// Checks exp against the last entry but subtracts from the entry at the given level,
			// so the result is negative when exp is already past that entry. An out-of-range level
			// is caught and gives 0.
			return table.Table[level].exp - exp;
		}
		catch {}
		return 0;
	}

	public int GetMaxLevelFromExp( EExpType exptype )
	{
		dfExpTableInfo table = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfExpTableInfo>( (int)exptype );

		// The count of Table_s entries, not the level field of the last entry.
		return	table.Table_s.Length;
	}

	public int GetMaxLevelExp( EExpType exptype )
	{
		dfExpTableInfo table = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfExpTableInfo>( (int)exptype );

		// A missing table gives 0. Otherwise the result is the last Table_s threshold, cast to
		// int.
		if (table == null)	{		return 0;		}

		return (int)table.Table_s[table.Table_s.Length - 1].exp;
	}

	public int GetLevelFromExp( EExpType exptype, int exp )
	{
		// Negative experience counts as level 1 without reading any table.
		if( exp < 0 )
			return 1;
		
		dfExpTableInfo table = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfExpTableInfo>( (int)exptype );

		// When the requested table is missing, the Gun1Grade table is used instead.
		if (table == null)
		{
			exptype = EExpType.Gun1Grade;
			table = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfExpTableInfo>( (int)exptype );
		}

		int MaxLevelArrayIndex = table.Table_s.Length;

		// Experience at or above the last threshold gives the top level directly, which the search
		// below would not find.
		if( exp >= (int)table.Table_s[MaxLevelArrayIndex-1].exp )
			return (int)table.Table_s[MaxLevelArrayIndex-1].level;

		int layer = 0;
		// Finds the first threshold above exp and steps back one entry. With thresholds 0, 100,
		// 300, 600 for levels 1 to 4, exp 250 stops at 300 (i = 2), and layer 1 gives level 2.
		for( int i = 0; i < table.Table_s.Length; ++i )
		{
			if( exp < (int)table.Table_s[i].exp )
			{
				layer = i-1;
				break;
			}
		}
		
		return (int)table.Table_s[ layer ].level;

	}

	/// <summary>
	/// Linear search on the level field. Returns 0 for level below 1, a missing table or a level
	/// not in the table.
	/// </summary>
	public int GetExpFromLevel_forDev( EExpType expType, int level )
	{
		if( level < 1 )
			return 0;

		dfExpTableInfo Expinfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfExpTableInfo>( (int)expType );
		if (Expinfo == null) 
			return 0;
		for( int i = 0; i < Expinfo.Table_s.Length; ++i )
		{
			if( (int)Expinfo.Table_s[i].level == level )
			{
				return (int)Expinfo.Table_s[i].exp;
			}
		}

		return 0;
	}

	public int GetExpPercentFromExp( EExpType exptype, int exp )
	{
		// Negative experience returns 1, not a percentage of a level.
		if( exp < 0 )		{		return 1;	}

		dfExpTableInfo table = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfExpTableInfo>( (int)exptype );

		int MaxLevelArrayIndex = table.Table_s.Length;

		// At or past the last threshold the bar is full.
		if( exp > (int)table.Table_s[MaxLevelArrayIndex-1].exp )		{		return 100;		}
		if( exp == (int)table.Table_s[MaxLevelArrayIndex-1].exp )	{		return 100;		}

		int layer = 0;
		// layer is the first entry whose threshold is above exp, i.e. the level being worked
		// toward.
		for( int i = 0; i < table.Table_s.Length; ++i )
		{
			if( exp < (int)table.Table_s[i].exp )
			{
				layer = i;
				break;
			}
		}

		// 현재 및 현재 레벨 경험치
		float fExp_MaxLevel = 0;
		float fExp_OwnLevel = 0;
		// Progress is measured inside the current level. With thresholds 0, 100, 300 and exp 250,
		// layer is 2: span 300 − 100 = 200, gained 250 − 100 = 150, giving 75. At layer 0 there is
		// no earlier entry, so the first threshold is the whole span.
		if( layer != 0 )
		{
			fExp_MaxLevel = (int)table.Table_s[layer].exp - (int)table.Table_s[layer - 1].exp;		// 현재 렙 - 이전 렙 = 레벨 순증가량
			fExp_OwnLevel = exp - (int)table.Table_s[layer-1].exp;									// 현재 경험치 - 이전 렙 = 현재 보유 경험치
		}
		else
		{
			fExp_MaxLevel = (int)table.Table_s[layer].exp;
			fExp_OwnLevel = exp;
		}

		// Guards the division against a zero span and returns 0 when nothing has been gained. The
		// result is truncated, so 99.9 shows as 99.
		if( fExp_OwnLevel == 0 || fExp_MaxLevel == 0 )
		{
			return 0;
		}
		return (int)( (fExp_OwnLevel / fExp_MaxLevel) * 100.0f );
	}
	
	/// <summary>
	/// Case-insensitive. Any other code, including other item types from GetItemtypeFromItemCode,
	/// gives None.
	/// </summary>
	static public EWeaponType ParseWeaponType( string itemtype )
	{
		switch( itemtype.ToUpper() )
		{
		case "AR":			return EWeaponType.Assault;
		case "AM":			return EWeaponType.Machinegun;
		case "AS":			return EWeaponType.Sniper;
		case "AK":			return EWeaponType.Rocket;
		}

		return EWeaponType.None;
	}

	/// <summary>
	/// Machinegun has no case here, so it gives "None", even though ParseWeaponType accepts "AM".
	/// </summary>
	public string WeaponTypeToSTR( EWeaponType type )
	{
		switch( type )
		{
		case EWeaponType.Assault:			return "AR";
		case EWeaponType.Sniper:			return "AS";
		case EWeaponType.Rocket:			return "AK";
		}

		return "None";
	}

	public EElementalType ParsElementalType( string element )
	{
		switch( element.ToUpper() )
		{
		case "F":			return EElementalType.FIRE;
		case "I":			return EElementalType.ICE;
		case "E":			return EElementalType.ELEC;
		case "P":			return EElementalType.POISON;
		}

		return EElementalType.NONE;
	}

	public EStateType ParsStateType( string state )
	{
		switch( state.ToUpper() )
		{
		case "C":			return EStateType.Const;
		case "P":			return EStateType.Percent;
		}

		return EStateType.NONE;
	}

	public string GetCartridgeImage( string element )
	{
		string cartridgeName = String.Empty;
		return cartridgeName;
	}

	public dfCartridgeTableInfo GetCartridgeInfo( int SetNo, int Grade, int Level )
	{
		int tableIndex = GetCartridgeTableFactoryIndex( SetNo, Grade, Level );
		dfCartridgeTableInfo cartridgeInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCartridgeTableInfo>( tableIndex );

		return cartridgeInfo;
	}

	public string GetCartridgeImage( int SetNo, int Grade, int Level )
	{
		string cartridgeName = String.Empty;

		int tableIndex = GetCartridgeTableFactoryIndex( SetNo, Grade, Level );
		dfCartridgeTableInfo tableInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCartridgeTableInfo>( tableIndex );
		// The table entry is tested through its bool conversion; when the lookup yields nothing
		// usable, the empty default name is returned.
		if( tableInfo )
		{
			cartridgeName = tableInfo.ImageName;
		}
        
		return cartridgeName;
	}

	public string GetCartridgeName( string element, string state )
	{
		string cartridgeName = String.Empty;
		return cartridgeName;
	}

	public string GetCartridgeName( int SetNo, int Grade, int Level )
	{
		string cartridgeName = String.Empty;

		int tableIndex = GetCartridgeTableFactoryIndex( SetNo, Grade, Level );
		dfCartridgeTableInfo tableInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCartridgeTableInfo>( tableIndex );
		if( tableInfo )
		{
			cartridgeName = tableInfo.CartridgeName;
		}

		return cartridgeName;
	}

	public string GetCartridgeText( string state, float value )
	{
		switch( ParsStateType( state ) )
		{
		case EStateType.Const:				return "+ "+value.ToString();
		case EStateType.Percent:			return "+ "+value.ToString()+" %";
		}
		return string.Empty;
	}

	public Color GetCartridgeTextColor( string element )
	{
		return Color.white;
	}

	public int GetCartridgeTableFactoryIndex( int SetNo, int Grade, int Level )
	{
		// Decimal packing: set 2, grade 3, level 4 give index 234. Keys stay distinct only while
		// grade and level are single digits; grade 1 level 12 gives 122, the same as grade 2 level
		// 2.
		int tableNo = SetNo*100;
		tableNo = tableNo + (Grade*10);
		tableNo = tableNo + Level;

		return tableNo;
	}

	/// <summary>
	/// Example: grade 3, level 2 and an ability type whose value is 5 give 3205.
	/// </summary>
	public int GetCartridgeAbilityDataFactoryIndex( int Grade, int Level, EAbilityType Type )
	{
		//테이블 인덱스 = 카트리지 등급 * 1000 + 바퀴(Lv) * 100 + 어빌리티 No(0~9); (00~99 => 정상수치 / 100~999 => 옵션수치
		int tableNo = ( Grade * 1000 ) + ( Level * 100 ) + (int)Type;

		return tableNo;
	}

	public int GetCartridgeAbilityDataFactoryIndex( int Grade, int Level, int Option )
	{
		// Option numbers 1 to 9 map to ability types. Any other option becomes EAbilityType.None
		// before the index is built.
		EAbilityType Type = Convert_CartridgeOptionToAbilityType( Option );
		//테이블 인덱스 = 카트리지 등급 * 1000 + 바퀴(Lv) * 100 + 어빌리티 No(0~9); (00~99 => 정상수치 / 100~999 => 옵션수치
		int tableNo = ( Grade * 1000 ) + ( Level * 100 ) + (int)Type;

		return tableNo;
	}

	public int GetCartridgeAbilitySetDataFactoryIndex( int SetNo, int SetCartridgeCount )
	{//2021,2022,2041,2042,2061,2062
		//세트 인덱스 = 세트번호*10 + 세트개류개수
		int tableNo = SetNo*10;
		// Three cartridges use the two-piece entry and five use the four-piece entry. Set 204 with
		// 5 cartridges gives 2044, the same key as with 4.
		if( SetCartridgeCount == 3 )
		{
			SetCartridgeCount = 2;
		} else if( SetCartridgeCount == 5 )
		{
			SetCartridgeCount = 4;
		}

		tableNo = tableNo + SetCartridgeCount;

		return tableNo;
	}

	public Color GetCartridgeTextColor( int SetNo, int Grade, int Level )
	{
		Color fontColor = Color.white;

		int tableIndex = GetCartridgeTableFactoryIndex( SetNo, Grade, Level );
		dfCartridgeTableInfo tableInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCartridgeTableInfo>( tableIndex );
		if( tableInfo )
		{
			fontColor = tableInfo.FontColor;
		}

		return fontColor;

	}

	
	public string GetCartridgeTextColorString( int SetNo, int Grade, int Level )
	{
		string fontColor = "ffffff";

		int tableIndex = GetCartridgeTableFactoryIndex( SetNo, Grade, Level );
		dfCartridgeTableInfo tableInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCartridgeTableInfo>( tableIndex );
		if( tableInfo )
		{
			fontColor = tableInfo.StrFontColor;
		}

		return fontColor;

	}


	public Color GetCartridgeGradeColor( string state, float value )
	{
		return Color.white;
	}

	public int GetCartridgeGrade( string state, float value )
	{
		return 0;
	}


	public float GetCartridgeAbilityValue( int Grade, int Level, EAbilityType Type )
	{

		// A missing ability entry gives 0. Otherwise the value comes from a second lookup of the
		// same index.
		int tableNo = GetCartridgeAbilityDataFactoryIndex( Grade, Level, Type );
		dfCartridgeAbilityData adata = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCartridgeAbilityData>( tableNo );

		if( adata == null )
			return 0;

		float fAbilityValue = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCartridgeAbilityData>( tableNo ).Value;

		return  fAbilityValue;
	}

	public float GetCartridgeAbilityValue( int Grade, int Level, int option )
	{
		EAbilityType Type = Convert_CartridgeOptionToAbilityType( option );

		return GetCartridgeAbilityValue( Grade, Level, Type );
	}


	public int GetCartridgeSetAbilityType( int SetNo )
	{
		int tableNo = GetCartridgeAbilitySetDataFactoryIndex( SetNo, 2 );
		// Reads the two-piece set entry and dereferences it directly, so the set must have one;
		// GetCartridgeSetName relies on the same entry.
		int type = (int)Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCartridgeSetData>( tableNo ).AbilityType;
		return type;
	}

	/// <summary>
	/// A missing set entry gives 0. Otherwise the value comes from a second lookup of the same
	/// index.
	/// </summary>
	public float GetCartridgeSetAbilityValue( int SetNo, int SetCartridgeCount )
	{
		int tableNo = GetCartridgeAbilitySetDataFactoryIndex( SetNo, SetCartridgeCount );
		float value = 0;

		dfCartridgeSetData sdata = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCartridgeSetData>( tableNo );

		if( sdata == null )
			return value;

		value = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCartridgeSetData>( tableNo ).Value;

		return value;
	}

	public string GetCartridgeSetName( int SetNo )
	{
		int tableNo = GetCartridgeAbilitySetDataFactoryIndex( SetNo, 2 );
		return Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCartridgeSetData>( tableNo ).SetName;
	}


	public EAbilityType Convert_CartridgeOptionToAbilityType( int option )
	{
		switch( option )
		{
		case 1:		return EAbilityType.Critical;
		case 2:		return EAbilityType.CriticalDagmageRatio;
		case 3:		return EAbilityType.PiercingRatio;
		case 4:		return EAbilityType.FinalDamageRatio;
		case 5:		return EAbilityType.Armor;
		case 6:		return EAbilityType.DamageReduceRatio;
		case 7:		return EAbilityType.CriResist;
		case 8:		return EAbilityType.ReloadSpeedReduce;
		case 9:		return EAbilityType.ItemDamagePower;
		}

		return EAbilityType.None;
	}

	public List<string> GetCartridgeOptionToAbilityTypeAndValue( string option, int grade, int level, bool isValue, bool isState )
	{
		List<string> Result = new List<string>();
		
		char[] value = {','};
		string[] OptionArr = { };
		// Options arrive as a comma-separated list of option numbers, e.g. "1,3" gives two lines,
		// in the order they appear.
		OptionArr = option.Split(value);

		for( int i=0; i<OptionArr.Length; ++i )
		{
			// Empty pieces, such as from "1,,3" or a trailing comma, are skipped. Non-numeric
			// pieces throw from Convert.ToInt32.
			if( String.IsNullOrEmpty( OptionArr[i] ) ) continue;

			int op = Convert.ToInt32( OptionArr[i] );
			
			EAbilityType type = Convert_CartridgeOptionToAbilityType( op );
			string abilityName = GetAbilityName( type );
			float abilityValue = GetCartridgeAbilityValue( grade, level, type );
			
			string strValue;
			// Percent abilities are stored as fractions, so 0.125 shows as "12.5". Constant
			// abilities are shown with no decimals.
			if( GetAbilityState( type ) == EStateType.Percent )
			{
				abilityValue = abilityValue*100;
				strValue = String.Format("{0:F1}", abilityValue);
			}
			else
			{
				strValue = String.Format("{0:F0}", abilityValue);
			}

			string strResult = String.Empty;

			// isValue false gives the bare name whatever isState is. The unit suffix is added only
			// when both flags are true.
			if( isState && isValue )
			{
				strResult = abilityName + " " + strValue + GetAbilityStateString( GetAbilityState( type ) );
			}
			else if( !isState && isValue )
			{
				strResult = abilityName + " " + strValue;
			}
			else
			{
				strResult = abilityName;
			}
			
			Result.Add( strResult );

		}

		return Result;
	}

	public dfCartridgeTableInfo GetCartridgeTableInfo( string itemCode )
	{
		List<dfCartridgeTableInfo> tableList = new List<dfCartridgeTableInfo>();
		// Loads every cartridge table entry and returns the first whose Itemcode matches exactly,
		// or null if none does.
		Core.Presenter.Get<GameFactory>().GetFactoryItems<dfCartridgeTableInfo>( ref tableList );

		for( int i=0; i<tableList.Count; ++i )
		{
			if( itemCode == tableList[i].Itemcode )
			{
				return tableList[i];
			}
		}

		return null;
	}

	public dfCartridgeTableInfo GetCartridgeTableInfo( int SetNo, int Grade, int Level )
	{
		int tableIndex = GetCartridgeTableFactoryIndex( SetNo, Grade, Level );
		dfCartridgeTableInfo cartridgeInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCartridgeTableInfo>( tableIndex );

		return cartridgeInfo;
	}


	public dfShopInfo GetShopInfo( int itemid )
	{
		List<dfShopInfo> Shoplistinfo = new List<dfShopInfo>();
		Core.Presenter.Get<GameFactory>().GetFactoryItems<dfShopInfo>( ref Shoplistinfo );

		int shoplistCount = Shoplistinfo.Count;
		for( int i = 0; i < shoplistCount; ++i )
		{
			// Drops the two-letter type prefix and parses the rest, e.g. "AR1001" gives 1001. The
			// first entry with that number is returned, whatever its item count or store status.
			string strcode = Shoplistinfo[i].strItemCode.Remove(0,2);
			int code = System.Convert.ToInt32( strcode );
			if( code == itemid )
			{
				return Shoplistinfo[i];
			}
			else if( Shoplistinfo[i].iSellType == 3 )
			{
				stStoreInfo info = GetStoreInfo( Shoplistinfo[i].strItemCode, Shoplistinfo[i].iItemCount );
				if( info == null )			{		continue;		}
				if( info.market_code != GLOBAL.MARKET.USING_MARKET_CODE )			{		continue;		}
			}
		}

		return null;
	}
	
	public dfShopInfo GetShopInfo( int itemid, int effect )
	{
		List<dfShopInfo> Shoplistinfo = new List<dfShopInfo>();
		Core.Presenter.Get<GameFactory>().GetFactoryItems<dfShopInfo>( ref Shoplistinfo );

		int shoplistCount = Shoplistinfo.Count;
		for( int i = 0; i < shoplistCount; ++i )
		{
			// Entries must match both the number and the item count, e.g. itemid 1001 with effect
			// 10 skips a 1001 entry of count 5.
			string strcode = Shoplistinfo[i].strItemCode.Remove(0,2);
			int code = System.Convert.ToInt32( strcode );
			if( code != itemid )
			{
				continue;
			}

			if( Shoplistinfo[i].iItemCount != effect )
			{
				continue;
			}
			
			// Sell type 3 entries also need a store entry that is on sale now and carries the
			// active market code. Other sell types are returned on the number and count match
			// alone.
			if( Shoplistinfo[i].iSellType == 3 )
			{
				stStoreInfo info = GetStoreInfo( Shoplistinfo[i].strItemCode, Shoplistinfo[i].iItemCount );
				if( info == null )			{		continue;		}
				if( info.market_code != GLOBAL.MARKET.USING_MARKET_CODE )			{		continue;		}
			}

			return Shoplistinfo[i];
		}

		return null;
	}

	public stStoreInfo GetStoreInfo( int itemindex, int effect )
	{
		// Used as a cutoff: a window whose start date lies before it is treated as unset, so the
		// entry is not limited by that window.
		System.DateTime ValidDate = new System.DateTime( 1989, 1, 1, 0, 0, 0, 0 );

		GameRegistry registry = Core.Singleton.Get<GameRegistry>(); 

		int iLength = storeInfo.Count;
		int iIndex = -1;
		for( int i = 0; i < iLength; ++i )
		{
			if( storeInfo[i].itemid != itemindex )
			{
				continue;
			}

			if( storeInfo[i].effect != effect )
			{
				continue;
			}

			// Purchase window: when its start is at or after the cutoff, nowTime must fall inside
			// start..end, both ends inclusive.
			if( storeInfo[i].between_buy_start >= ValidDate
				&& ( registry.nowTime < storeInfo[i].between_buy_start || registry.nowTime > storeInfo[i].between_buy_end ) )
			{
				continue;
			}

			// Sale window: same rule as the purchase window, but the start must be strictly after
			// the cutoff, so a start equal to it counts as unset.
			if( storeInfo[i].sell_start_date > ValidDate
				&& ( registry.nowTime < storeInfo[i].sell_start_date || registry.nowTime > storeInfo[i].sell_end_date ) )
			{
				continue;
			}

			// The first entry in storeInfo order that passes every filter is returned, and later
			// duplicates are ignored.
			iIndex = i;
			break;
		}
		if( iIndex < 0 )
		{
			return null;
		}

		return storeInfo[iIndex];
	}

	public stStoreInfo GetStoreInfo( string itemcode, int effect )
	{
		// Strips the two-letter prefix and parses the rest, e.g. "AR1001" with effect 10 looks up
		// item 1001, effect 10. The code must be at least two characters, followed by digits.
		return GetStoreInfo( System.Convert.ToInt32( itemcode.Remove(0,2) ), effect );
	}	

	public IEnumerator GetMarketProductID( System.Action<bool, List<string>> onComplete )
	{
		List<string> result = new List<string>();
		result.Clear();

		bool success = false;
		// The store list request is awaited first; storeInfo is read only after it reports
		// success.
		yield return StartCoroutine( GetStoreList( 0, (bool bSuccess) =>
		{
			success = bSuccess;
		}));
		if( !success )
		{
			// On failure the callback gets null rather than an empty list.
			onComplete( false, null);
			yield break;
		}
		
		int marketcode = GLOBAL.MARKET.USING_MARKET_CODE;

		int length = storeInfo.Count;
		for( int i = 0; i < length; ++i )
		{
			// Only entries for the active market code with a non-empty product id are kept. Dates
			// are not checked, and repeated ids are added again.
			if( storeInfo[i].market_code != marketcode )
			{
				continue;
			}

			if( string.IsNullOrEmpty( storeInfo[i].market_product_id ) )
			{
				continue;
			}
			result.Add( storeInfo[i].market_product_id );
		}

		onComplete( true, result );
	}

	public dfWeaponSelectTable GetWeaponSelectTable( string itemcode )
	{
		List<dfWeaponSelectTable> table = new List<dfWeaponSelectTable>();
		Core.Presenter.Get<GameFactory>().GetFactoryItems<dfWeaponSelectTable>( ref table );

		for( int i=0; i<table.Count; ++i )
		{
			if( table[i].itemcode == itemcode )
			{
				return table[i];
			}
		}

		return null;
	}



	/// <summary>
	/// 각종 수치 수집, 각종 포인트 반환..
	/// </summary>
	public int GetUserTotalPoint( Assets.Scripts.User.UserSlotType utype, EPointType ptype, EUIWeaponSlot slot = EUIWeaponSlot.None )
	{
		// Sums points for the player in the given slot. The total is a float and is truncated to
		// int at the end. EPointType values without a branch give 0.
		Assets.Scripts.User.LobbyPlayer player = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(utype);
		float iReturnValue = 0;

		if (ptype == EPointType.Weapon)
		{
			// With no slot given, the weapon total adds both equipped weapons; SlotA or SlotB
			// counts just that one.
			if (slot == EUIWeaponSlot.None)
				iReturnValue = GetWeaponAttPoint( player.EquipData.a_isn ) + GetWeaponAttPoint( player.EquipData.b_isn );
			else if (slot == EUIWeaponSlot.SlotA)
				iReturnValue = GetWeaponAttPoint( player.EquipData.a_isn );
			else if (slot == EUIWeaponSlot.SlotB)
				iReturnValue = GetWeaponAttPoint( player.EquipData.b_isn );
		}
		else if (ptype == EPointType.Character)
			iReturnValue = GetCharacterDefPoint( player, player.GetCharacterItemCode().GetFactoryIndexFromItemCode(), utype );
		else if (ptype == EPointType.Cartridge)
			iReturnValue = GetCartridgeAttPoint( player.EquipData.a_cartridge_isn ) + GetCartridgeAttPoint( player.EquipData.b_cartridge_isn );
		else if (ptype == EPointType.All)
			iReturnValue = GetWeaponAttPoint( player.EquipData.a_isn ) + GetWeaponAttPoint( player.EquipData.b_isn ) + GetCharacterDefPoint( player, player.GetCharacterItemCode().GetFactoryIndexFromItemCode(), utype ) + GetCartridgeAttPoint( player.EquipData.a_cartridge_isn ) + GetCartridgeAttPoint( player.EquipData.b_cartridge_isn );

		return (int)iReturnValue;
	}

	///// <summary>
	///// 각종 수치 수집, 각종 포인트 반환..임시장비정보가 들어간 채 계산할때 사용.
	///// </summary>
	public int GetUserTotalPoint( Assets.Scripts.User.UserSlotType utype, EPointType ptype, long isn, int exLevel = 0 )		//슬롯타입은 현재 사용하질 않는다..라고 한다 ㅠ
	{
		float iReturnValue = 0;

		if (ptype == EPointType.Weapon)
		{
			// Only weapon points are computed, for the item isn alone. exLevel 0 uses the item's
			// normal point and any other value uses the manual calculation. utype is not read.
			if (exLevel == 0)
				iReturnValue = GetWeaponAttPoint( isn );
			else
				iReturnValue = GetWeaponAttPointManualPart( isn, exLevel );
		}
		
		return (int)iReturnValue;
	}

	/// <summary>
	/// 텍스트를 모려면 이런식으로 해주세요
	/// </summary>
	public string GetAbilityName( EAbilityType type )
	{
		// Each ability type maps to a language-table entry. Types without a case, including None,
		// give an empty string, so callers such as GetCartridgeOptionToAbilityTypeAndValue show an
		// empty name for unknown options.
		switch( type )
		{
		case EAbilityType.Armor:  return Util.GetStringLanguageTable( 279 );
		case EAbilityType.CriResist:  return Util.GetStringLanguageTable( 280 );
		case EAbilityType.Critical:  return Util.GetStringLanguageTable( 271 );
		case EAbilityType.CriticalDagmageRatio:  return Util.GetStringLanguageTable( 274 );
		case EAbilityType.Damage:  return Util.GetStringLanguageTable( 268 );
		case EAbilityType.DamageReduceRatio:  return Util.GetStringLanguageTable( 281 );
		case EAbilityType.ElementalDamageProb:  return Util.GetStringLanguageTable( 9130 );
		case EAbilityType.ElementResist:  return Util.GetStringLanguageTable( 9131 );
		case EAbilityType.FinalDamageRatio:  return Util.GetStringLanguageTable( 272 );
		case EAbilityType.FireRate:  return Util.GetStringLanguageTable( 276 );
		case EAbilityType.Health:  return Util.GetStringLanguageTable( 278 );
		case EAbilityType.PiercingRatio:  return Util.GetStringLanguageTable( 269 );
		case EAbilityType.SkillCoolTimeReduce:  return Util.GetStringLanguageTable( 9132 );
		case EAbilityType.Speed:  return Util.GetStringLanguageTable( 284 );
		case EAbilityType.ItemDamagePower:  return Util.GetStringLanguageTable( 283 );
		case EAbilityType.MagazineAdd:  return Util.GetStringLanguageTable( 275 );
		case EAbilityType.ReloadSpeedReduce:  return Util.GetStringLanguageTable( 282 );		
		}

		return string.Empty;
	}
}
