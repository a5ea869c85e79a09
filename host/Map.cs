// The host's part of a map scene file and of the match's prefabs: what the level holds (the match
// info, the level info, the team starts, the waypoints) and what the character, weapon, projectile,
// effect and match UI prefabs carry.
using System.Collections.Generic;
using System.Reflection;
using Assets.Scripts.Cores;
using Assets.Scripts.InGame.Effect;
using Assets.Scripts.InGame.Mode;
using UnityEngine;

public static class Map
{
    private const int StartsPerTeam = 10;

    /// <summary>
    /// A map: starts for team 0 (every player of an individual match uses these, by seat) and
    /// team 1, each leading to a waypoint, the waypoints linked in a ring, the demolition bomb sites,
    /// and the camera prefab with its sets.
    /// </summary>
    public static void Build(string scene)
    {
        GameObject camera = PlayerLoop.CreatePrefab("GameCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioLowPassFilter>();
        GameCamera gameCamera = camera.AddComponent<GameCamera>();
        // The sets the characters switch to by tag; Fire without auto zoom takes the first.
        gameCamera.camSets = new[]
        {
            CamSet("Idle", 2.5f, 50f, 0f), CamSet("Stand", 2.5f, 50f, 0f), CamSet("Cover", 2.2f, 50f, -0.3f),
            CamSet("Run", 2.8f, 55f, 0f), CamSet("JumpRun", 2.8f, 55f, 0f), CamSet("Fire", 1.6f, 40f, 0f),
            CamSet("Sniper", 1.6f, 20f, 0f), CamSet("Dead", 3.5f, 50f, 0.5f),
        };
        gameCamera.strDefaultCamSet = "Idle";
        gameCamera.shakeDecrease = AnimationCurve.Linear(0f, 1f, 1f, 0f);
        Unfill(camera);
        GameInfo info = new GameObject("GameInfo").AddComponent<GameInfo>();
        info.gameCameraPrefab = camera;

        LevelInfo level = new GameObject("LevelInfo").AddComponent<LevelInfo>();
        level.ActName = scene + " Act1";

        int actorID = level.ActorIDStartIndex;
        WayPoint[] ring = new WayPoint[StartsPerTeam * 2];
        for (int team = 0; team < 2; team++)
        {
            for (int i = 0; i < StartsPerTeam; i++)
            {
                Vector3 position = new Vector3(i * 4f - 18f, 0f, team == 0 ? -20f : 20f);
                PlayerStart start = new GameObject("PlayerStart" + team + "_" + i.ToString("00")).AddComponent<PlayerStart>();
                start.transform.position = position;
                start.transform.rotation = Quaternion.LookRotation(team == 0 ? Vector3.forward : Vector3.back);
                start.iActorID = actorID++;
                start.TeamID = team;

                WayPoint point = new GameObject("CoverPoint" + team + "_" + i).AddComponent<CoverPoint>();
                point.gameObject.tag = "WayPoint";
                point.transform.position = position + start.transform.forward * 2f;
                point.transform.rotation = start.transform.rotation;
                point.iActorID = actorID++;
                start.waypointToMove = point;
                ring[team * StartsPerTeam + i] = point;
            }
        }
        for (int i = 0; i < ring.Length; i++)
        {
            ring[i].LinkForward = new[] { ring[(i + 1) % ring.Length] };
            ring[i].LinkBackWard = ring[(i + ring.Length - 1) % ring.Length];
        }
        // The bomb sites of the demolition mode, 2 m before the first and the last cover point of
        // team 0, on the layer the planting ray looks for.
        level.demolitionBombList = new[] { BombSite("BombSite_A", ring[0]), BombSite("BombSite_B", ring[StartsPerTeam - 1]) };
        if (scene == "TrainingCamp")
            Training(ring);
    }

    /// <summary>
    /// The training map's range: three target spawners at team 1's first starts (a target takes the
    /// cover before its start, as bots do, and stays there: team 1's cover points lead nowhere) and
    /// the trigger over team 0's cover points that activates them when the player has taken its
    /// cover.
    /// </summary>
    private static void Training(WayPoint[] ring)
    {
        for (int i = StartsPerTeam; i < ring.Length; i++)
        {
            ring[i].LinkForward = new WayPoint[0];
            ring[i].LinkBackWard = null;
        }
        GameObject level = new GameObject("TrainingRange");
        GameFactory factory = Core.Presenter.Get<GameFactory>();
        List<GameTrigger.Receiver> receivers = new List<GameTrigger.Receiver>();
        for (int i = 0; i < 3; i++)
            receivers.Add(Spawner("TargetSpawner" + i, level, factory.GetFactoryItem<dfMonsterInfo>(1001), new Vector3(i * 4f - 18f, 0f, 20f), 1));
        GameObject volume = Child("TargetTrigger", level);
        volume.transform.position = new Vector3(0f, 1f, ring[1].position.z);
        BoxCollider box = volume.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(40f, 2f, 1f);
        volume.AddComponent<TriggerConditionTouch>().bDetectPlayer = true;
        GameTrigger trigger = volume.AddComponent<GameTrigger>();
        trigger.bActiveOnStart = true;
        trigger.bInActiveTriggered = true;
        trigger.eventTriggerOn.eEventID = EActorEvent.Activate;
        trigger.receivers = receivers.ToArray();
    }

    private static GameTrigger.Receiver Spawner(string name, GameObject level, dfFactoryItemBase row, Vector3 position, int team)
    {
        ActorSpawner spawner = Widget<ActorSpawner>(name, level);
        // The range's own net id, which its targets take: in individual play an equal one is the same
        // side, so neither a player's (the server's start at 1000) nor the unset one of the rounds.
        spawner.uNetId = 0;
        spawner.transform.position = position;
        spawner.transform.rotation = Quaternion.LookRotation(Vector3.back);
        spawner.spawninfos = new[] { new ActorSpawnInfo { factoryItem = row, iTeamID = team } };
        return new GameTrigger.Receiver { eReceiverType = GameTrigger.ETriggerEventReceiverType.specific, receiverActor = spawner };
    }

    private static DemolitionBomb BombSite(string name, WayPoint cover)
    {
        GameObject site = new GameObject(name);
        site.layer = GameRayCheckLayer.DemolitionBombLayerMask;
        site.transform.position = cover.position + cover.transform.forward * 2f + Vector3.up;
        site.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
        DemolitionBomb bomb = site.AddComponent<DemolitionBomb>();
        bomb.objInstalled = Child("Installed", site);
        bomb.objExplosion = Child("Explosion", site);
        bomb.objInstalled.SetActive(false);
        bomb.objExplosion.SetActive(false);
        return bomb;
    }

    /// <summary>
    /// The scripts a match prefab carries: characters (the rows' prefabs under Characters) their
    /// controller, animator with its layers and clips' events, agent, body, hands, view points and
    /// hit boxes for head, body and leg; weapons their actor, hand bones and muzzle, projectiles their
    /// actor, the grenade its burst; a stage's
    /// ambience its script; the match UI its skill, gun skill and weapon slots, the press of its fire,
    /// move, reload, weapon change, skill and bomb buttons, aims, damage text, combo, kill mark and HUD
    /// windows; the hit effect and hit sound sets their lists.
    /// </summary>
    public static void GivePrefab(string path, GameObject prefab)
    {
        if (path.StartsWith("Loads/Characters/"))
        {
            CharacterController body = prefab.AddComponent<CharacterController>();
            body.height = 1.8f;
            body.center = new Vector3(0f, 0.9f, 0f);
            Animator animator = prefab.AddComponent<Animator>();
            // The layers over the base layer: the upper body (layer 1 to the code) and the damage
            // layer, whose hit pose does not take the base layer from the action.
            animator.AddLayer("UpperBody");
            animator.AddLayer("Damage", "Damage", "AfterDamage");
            // The clips' events: taking cover and the hit pose end by clearing their flag; the
            // reload refills and the weapon change swaps halfway through; the upper body's throw
            // makes the grenade in the hand, then lets it go.
            animator.AddClipEvent("Base Layer.Cover", 1f, "OnAnimEvent", "CoverFlagReset");
            animator.AddClipEvent("Damage.Damage", 1f, "OnAnimEvent", "AfterDamage");
            animator.AddClipEvent("Base Layer.Reload", 0.5f, "OnAnimEvent", "Reload");
            animator.AddClipEvent("Base Layer.ChangeWeapon", 0.5f, "OnAnimEvent", "ChangeWeapon");
            animator.AddClipEvent("Throw", 0.2f, "OnAnimEvent", "CreateGrenade");
            animator.AddClipEvent("Throw", 0.6f, "OnAnimEvent", "ThrowGrenade");
            prefab.AddComponent<NavMeshAgent>();
            CharacterHuman human = prefab.AddComponent<CharacterHuman>();
            human.skinRenderer = new[] { Widget<SkinnedMeshRenderer>("Body", prefab) };
            human.eActionState = EActionState.Idle;
            human.strDamageAnimLayerName = "Damage";
            // The view turns at most the constraint's angles (RotatorConstraint's) from the body.
            human.bLimitViewRotation = true;
            // A monster is driven by the AI its prefab carries; the players' characters are tagged
            // as such (an AI's tag is its own).
            prefab.tag = "Player";
            if (path.Contains("/Monsters/"))
            {
                prefab.tag = "Monster";
                prefab.AddComponent<MercenaryAIController>();
            }
            HitBox(prefab, "Bip01 Head", new Vector3(0f, 1.65f, 0f), new Vector3(0.3f, 0.3f, 0.3f));
            HitBox(prefab, "Bip01 Spine", new Vector3(0f, 1.1f, 0f), new Vector3(0.5f, 0.7f, 0.3f));
            HitBox(prefab, "Bip01 L Thigh", new Vector3(0f, 0.45f, 0f), new Vector3(0.4f, 0.9f, 0.3f));
            foreach (string hand in new[] { "Bip01 R Hand", "Bip01 L Hand" })
            {
                Transform bone = new GameObject(hand).transform;
                bone.SetParent(prefab.transform, false);
                bone.localPosition = new Vector3(hand.Contains(" R ") ? 0.3f : -0.3f, 1.2f, 0.3f);
            }
            // The view points the camera looks over, right shoulder and (hand flipped) left.
            Child("ViewPosition", prefab).transform.localPosition = new Vector3(0.4f, 1.6f, 0f);
            Child("ViewPositionFlip", prefab).transform.localPosition = new Vector3(-0.4f, 1.6f, 0f);
            Unfill(prefab);
        }
        else if (path.StartsWith("Loads/Weapons/"))
        {
            prefab.AddComponent<MeshRenderer>();
            Weapon weapon = prefab.AddComponent<Weapon>();
            // Held in the character's hand (the left when it flips hands), fired from its muzzle.
            weapon.strBoneName_OnArm = "Bip01 R Hand";
            weapon.strBoneName_OnArmFlip = "Bip01 L Hand";
            Child("bullet Spawn Pos", prefab).transform.localPosition = new Vector3(0f, 0.1f, 0.6f);
            // The weapons whose row names a projectile fire it.
            List<dfWeaponInfo> rows = new List<dfWeaponInfo>();
            Core.Presenter.Get<GameFactory>().GetFactoryItems(ref rows);
            if (rows.Exists(row => row.objPrefabName == prefab.name && row.iProjectileIndex != -1))
                weapon.eFireType = Weapon.EFireType.Projectile;
            Unfill(prefab);
        }
        else if (path.EndsWith("/Proj_Grenade"))
        {
            // A grenade bursts over 5 m, the closer the harder.
            Grenade grenade = prefab.AddComponent<Grenade>();
            grenade.ColliderObj = prefab.AddComponent<SphereCollider>();
            grenade.eProjectileType = EProjectileType.Grenade;
            grenade.splashDamageEnable = true;
            grenade.fRange = 5f;
            grenade.splashDamageCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
            Unfill(prefab);
        }
        else if (path.Contains("/Projectiles/"))
        {
            prefab.AddComponent<Projectile>();
            Unfill(prefab);
        }
        else if (path.StartsWith("Loads/Sounds/SND_Ambience/SND_AMB_"))
        {
            prefab.AddComponent<AmbienceSound>();
        }
        else if (prefab.name == "GameUI")
        {
            GameUI ui = prefab.GetComponent<GameUI>();
            ui.uiSkillSlot = new GameUI.SkillSlot[3];
            for (int i = 0; i < ui.uiSkillSlot.Length; i++)
                ui.uiSkillSlot[i] = SkillSlot(ui.transform, i);
            GameObject gunSkill = Widget<UIButton>("GunSkillSlot", prefab).gameObject;
            gunSkill.AddComponent<ActionButton>();
            Widget<UISprite>("Icon", gunSkill);
            Widget<UISprite>("Skill_Ready", gunSkill);
            Widget<UISprite>("Skill_Gage", gunSkill);
            ui.uiGunSkillSlot = new GameUI.UI_GunSkillSlot { mainGO = gunSkill };
            ui.uiWeaponSlot = new[] { Widget<InGameWeaponSlot>("WeaponSlot0", prefab), Widget<InGameWeaponSlot>("WeaponSlot1", prefab) };
            // A slot's ammo counts, the rounds left and the reserve, in digit sprites (units first).
            foreach (InGameWeaponSlot slot in ui.uiWeaponSlot)
            {
                slot.SlotInfo.uiBulletRemain = Digits("Remain", slot.gameObject);
                slot.SlotInfo.uiBulletFull = Digits("Full", slot.gameObject);
            }
            DynamicUI dynamic = Widget<DynamicUI>("DynamicUI", prefab);
            dynamic.objAim = new GameObject[System.Enum.GetValues(typeof(EAimType)).Length];
            for (int i = 0; i < dynamic.objAim.Length; i++)
                dynamic.objAim[i] = Widget<UISprite>("Aim" + (EAimType)i, dynamic.gameObject).gameObject;
            dynamic.objDamageText = PlayerLoop.CreatePrefab("DamageText");
            dynamic.objDamageText.AddComponent<DynamicText>();
            ui.objCombo.AddComponent<ComboUI>();
            ControlType controls = ui.controller;
            controls.btnFire.gameObject.AddComponent<ActionButton>();
            // The move buttons by direction (forward, left, right, back), each with its glow.
            controls.btnMove = new UIButton[4];
            controls.objMoveEff = new GameObject[4];
            for (int i = 0; i < controls.btnMove.Length; i++)
            {
                controls.btnMove[i] = Widget<UIButton>("Move" + i, controls.gameObject);
                controls.btnMove[i].gameObject.AddComponent<ActionButton>();
                controls.objMoveEff[i] = Widget<UISprite>("MoveEff" + i, controls.gameObject).gameObject;
            }
            controls.objReload.AddComponent<ActionButton>();
            ui.uiChangeWeapon.gameObject.AddComponent<ActionButton>();
            controls.objBombInstall.AddComponent<ActionButton>();
            controls.objBombDefuse.AddComponent<ActionButton>();
            GameObject killMark = ui.objKillMark;
            killMark.AddComponent<UISprite>();
            killMark.AddComponent<TweenHelper>();
            Widget<UISprite>("Sprite", killMark);
            Windows(prefab);
        }
        else if (prefab.name == "FX_HitEffects")
        {
            prefab.AddComponent<HitEffect>();
        }
        else if (prefab.name == "SND_HitSounds")
        {
            // The hit sound set is internal to the game.
            prefab.AddComponent(typeof(GameEffect).Assembly.GetType("Assets.Scripts.InGame.Sounds.HitSound"));
        }
    }

    /// <summary>
    /// The HUD windows GameUI finds among its children by type: HP bar, score, timer, kill feed,
    /// scoreboard and result with a row per player, game over, notice, training and demolition windows.
    /// </summary>
    private static void Windows(GameObject ui)
    {
        Window<UIWnd_HpBar>(ui, eUIWndType.HpBar);
        Window<UIWnd_Score>(ui, eUIWndType.Score);
        Window<UIWnd_Timer>(ui, eUIWndType.Timer);
        Window<UIWnd_GameOver>(ui, eUIWndType.GameOver);
        Window<UIWnd_SimpleNotice>(ui, eUIWndType.SimpleNotice);
        Window<UIWnd_TrainingStart>(ui, eUIWndType.TrainingStart);
        Window<UIWnd_DemModeCountdown>(ui, eUIWndType.DemModeCountdown);
        UIWnd_DemModeRoundResult round = Window<UIWnd_DemModeRoundResult>(ui, eUIWndType.DemModeRoundResult);
        round.objReasons = System.Array.ConvertAll(System.Enum.GetNames(typeof(DemolitionMode.eRoundResult)), reason => Child(reason, round.gameObject));
        UIWnd_KillInfo feed = Window<UIWnd_KillInfo>(ui, eUIWndType.KillInfo);
        feed.uiSlots = new UIWnd_KillInfo.KillInfoSlot[4];
        for (int i = 0; i < feed.uiSlots.Length; i++)
        {
            GameObject slot = Child("Slot" + i, feed.gameObject);
            feed.uiSlots[i] = new UIWnd_KillInfo.KillInfoSlot { objSlot = slot, uiKiller = Widget<UILabel>("Killer", slot),
                uiVictim = Widget<UILabel>("Victim", slot), objHeadshot = Child("Headshot", slot) };
        }
        UIWnd_ScoreBoardWnd board = Window<UIWnd_ScoreBoardWnd>(ui, eUIWndType.ScoreBoardWnd);
        board.uiRows = Rows(board.gameObject);
        UIWnd_ResultWnd result = Window<UIWnd_ResultWnd>(ui, eUIWndType.ResultWnd);
        result.uiRows = Rows(result.gameObject);
    }

    private static T Window<T>(GameObject ui, eUIWndType type) where T : UIWndBase
    {
        T window = Widget<T>(typeof(T).Name, ui);
        window.wndType = type;
        return window;
    }

    // A scoreboard row for each seat of a full room.
    private static ScoreInfoItem[] Rows(GameObject window)
    {
        ScoreInfoItem[] rows = new ScoreInfoItem[StartsPerTeam];
        for (int i = 0; i < rows.Length; i++)
            rows[i] = Widget<ScoreInfoItem>("Row" + i, window);
        return rows;
    }

    private static UISprite[] Digits(string name, GameObject parent)
    {
        return new[] { Widget<UISprite>(name + "0", parent), Widget<UISprite>(name + "1", parent), Widget<UISprite>(name + "2", parent) };
    }

    private static GameCamera.CameraSetting CamSet(string tag, float distance, float fov, float height)
    {
        return new GameCamera.CameraSetting { strTag = tag, fDistanceFromTarget = distance, fFov = fov, fOffsetHeight = height };
    }

    private static GameUI.SkillSlot SkillSlot(Transform ui, int index)
    {
        GameUI.SkillSlot slot = new GameUI.SkillSlot();
        slot.objSlot = new GameObject("SkillSlot" + index);
        slot.objSlot.transform.SetParent(ui, false);
        slot.uiSkillImage = Widget<UISprite>("Icon", slot.objSlot);
        slot.uiSkillCount = Widget<UISprite>("Count", slot.objSlot);
        slot.uiSkillCountEx = Widget<UILabel>("CountEx", slot.objSlot);
        slot.uiSkillBtn = Widget<UIButton>("Button", slot.objSlot);
        slot.uiSkillBtn.gameObject.AddComponent<ActionButton>();
        slot.uiSkillCooltime = Widget<UISprite>("Cooltime", slot.objSlot);
        return slot;
    }

    private static T Widget<T>(string name, GameObject parent) where T : Component
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child.AddComponent<T>();
    }

    private static GameObject Child(string name, GameObject parent)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    private static void HitBox(GameObject prefab, string bone, Vector3 center, Vector3 size)
    {
        GameObject box = new GameObject(bone);
        box.layer = GameRayCheckLayer.CharacterHitBoxLayer;
        box.transform.SetParent(prefab.transform, false);
        BoxCollider collider = box.AddComponent<BoxCollider>();
        collider.center = center;
        collider.size = size;
        box.AddComponent<global::HitBox>();
    }

    /// <summary>
    /// A real prefab leaves its references to other actors and to the scene's presenter empty:
    /// the blank ones the placeholder gave such fields go again (a blank scene would read the
    /// match's packets).
    /// </summary>
    private static void Unfill(GameObject prefab)
    {
        foreach (MonoBehaviour script in prefab.GetComponentsInChildren<MonoBehaviour>(true))
        {
            for (System.Type type = script.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Component value = field.GetValue(script) as Component;
                    if (value != null && (value is GameActor || value is Assets.Scripts.Cores.Scenes.ScenePresenter) && value.gameObject != prefab && value.transform.root == prefab.transform)
                    {
                        field.SetValue(script, null);
                        Object.DestroyImmediate(value.gameObject);
                    }
                }
            }
        }
    }
}
