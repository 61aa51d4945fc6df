/*
 * Runs one level of a stack-run game: it loads level data, lays towers, carpets and a finish line
 * along a Curvy spline, and moves the player by setting the speed of a shared SplineController.
 * SetLevel loads the data and calls Initial, which starts the InitialAsync coroutine; that
 * coroutine waits for the controller, spawns the player, applies the starting colour theme and
 * builds the track, and only then sets isInitial and moves the world to GameReady. During
 * Gameplay, Update steps a stage machine keyed to the fraction of spline length travelled, raising
 * speed at fixed points and reporting success near the end. It also blends scene colours after
 * TranslationTo and, in snow mode, paints the snow and spawns snow particles. GameStateChange sets
 * the speed, stops snow items and counts failures for the revive logic.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using PaintIn3D;
using FluffyUnderware.Curvy.Controllers;
using FluffyUnderware.Curvy;
using MMO.Framework;
using SollaRo;

/// <summary>
/// Level component for the stack-run mode, typed on LevelStackRunData so base.data holds this
/// level's item list and starting player colour.
/// </summary>
public class LevelStackRun : Level<LevelStackRunData>
{
    /// <summary>
    /// Update moves through Move00, Move25, Move75 and Move100 in that order, each at a fixed
    /// fraction of the spline length; None keeps Update idle for the stage logic.
    /// </summary>
    public enum PlayerState
    {
        None,
        Move00,
        Move25,
        Move50,
        Move75,
        Move100
    }
    /// <summary>
    /// Static, so it is shared by every instance. Initial clears it and InitialAsync sets it at the
    /// end, and Update does nothing until it is true.
    /// </summary>
    public static bool isInitial = false;
    /// <summary>
    /// Static and looked up by name only once, then reused by later levels. Its Position is a
    /// distance along the spline, and its Speed is what moves the player.
    /// </summary>
    public static SplineController splineController;
    public CurvySpline curveSpline;
    public LevelStackRunTower player;
    public Material cityMaterial;
    public Material roadMaterial;
    /// <summary>
    /// Cache of cloned item materials keyed by the colour's RGBA hex string, filled by
    /// GetStackRunItemMaterialByColor. It is static, so it outlives a single level.
    /// </summary>
    public static Dictionary<string, Material> StackRunItemMaterials = new Dictionary<string, Material>();

    private static LevelStackRunConfig m_config;
    /// <summary>
    /// Loaded from Resources on first access and cached in m_config for later reads.
    /// </summary>
    public static LevelStackRunConfig config
    {
        get
        {
            if (m_config == null)
            {
                m_config = Resources.Load<LevelStackRunConfig>("LevelStackRun/Prefabs/LevelStackRunConfig");
            }
            return m_config;
        }
    }

    private static GameObject m_SnowPrefab;
    /// <summary>
    /// Loaded on first access and cached. Update uses it as the pooled source for each snow
    /// particle.
    /// </summary>
    public static GameObject snowPrefab
    {
        get
        {
            if (m_SnowPrefab == null)
            {
                m_SnowPrefab = Resources.Load<GameObject>("LevelStackRun/Prefabs/snow");
            }
            return m_SnowPrefab;
        }
    }
    public Transform lineRoot;
    public SpriteRenderer[] lineSpriteRenderers;
    public SpriteRenderer yuanquanSpriteRenderer;

    public PlayerState playerState;
    public int SpeedCount;
    

    public System.Action<Color, Color> PlayerColorDidChangedEvent;

    public int ObstaclesCount;


    /// <summary>
    /// Fraction of the spline length where the finish line is placed and where Move75 switches to
    /// Move100; on a 1000-unit spline that is 992 units.
    /// </summary>
    private float mFinishLinePosition = 0.992f;

    /// <summary>
    /// Fraction of the spline length at which Move100 reports GameSuccess; 999 units on a 1000-unit
    /// spline.
    /// </summary>
    private float mSuccessAndStopPosition = 0.999f;


    // Visual Experience
    private float speedUpTimer;
    private Transform towerRoot;

    /// <summary>
    /// Unit direction of the player's movement since the previous frame. PaintAt uses it to place
    /// its rays behind the player.
    /// </summary>
    private Vector3 playerDirection;
    private Vector3 lastPlayerPosition;

    public  P3dPaintableTexture[] p3dPaintableTextures;
    private P3dPaintSphere m_P3DPaintSpherePrefab;
    /// <summary>
    /// Created on first access from a prefab parented to the player with an identity local
    /// transform, so the player must exist before this is read.
    /// </summary>
    public  P3dPaintSphere  p3DPaintSphere
    {
        get
        {
            if (m_P3DPaintSpherePrefab == null)
            {
                var go = Instantiate(Resources.Load<GameObject>("LevelStackRun/Prefabs/CleanSnowRaycast"));
                go.transform.parent = player.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale    = Vector3.one;
                m_P3DPaintSpherePrefab     = go.GetComponent<P3dPaintSphere>();
            }
            return m_P3DPaintSpherePrefab;
        }
    }

    private int count;
    /// <summary>
    /// Target colours are set by TranslationTo. The current colours are what is applied now, and
    /// Update lerps current toward target while a blend is running.
    /// </summary>
    private Color targetCityColor = Color.white;
    private Color targetSkyColor = Color.white;
    private Color targetFogColor = Color.white;
    private Color targetAmbientLightColor = Color.white;
    private Color targetTrailColor = Color.white;
    private Color currentCityColor = Color.white;
    private Color currentSkyColor = Color.white;
    private Color currentFogColor = Color.white;
    private Color currentAmbientLightColor = Color.white;
    private Color currentTrailColor = Color.white;
    /// <summary>
    /// Time.time when a colour blend began; -1 means no blend is running.
    /// </summary>
    private float translationTimer = -1;
    /// <summary>
    /// Every snow particle spawned during the run, kept so that GameFail and GameSuccess can stop
    /// them all.
    /// </summary>
    private HashSet<LevelStackRunSnowItem> snowItems = new HashSet<LevelStackRunSnowItem>();
    /// <summary>
    /// Seconds of invulnerability after a video revive, taken from remote config in
    /// DidBeginTheLevel.
    /// </summary>
    public  int                            mReviveUnbeatableTime;

    /// <summary>
    /// Null when the running level is of another type.
    /// </summary>
    public static LevelStackRun current
    {
        get
        {
            return CurrentLevel as LevelStackRun;
        }
    }


    /// <summary>
    /// Falls back to level 1 data when the requested level has no asset. Initial runs only when
    /// some data was found, but the start events are logged either way.
    /// </summary>
    public override void SetLevel(int level)
    {
        base.data = Resources.Load<LevelStackRunData>(GetDataPath(level));
        if (data == null)
        {
            data = Resources.Load<LevelStackRunData>(GetDataPath(1));
        }
        if (data != null)
        {
            Initial();
        }
        
        Singleton<EventLogger>.Instance.LogEvent("start_game", "result", "level_" + GTData.Prefs.Level, null);
        StackRunEventsManager.LogStartGame(GTData.Prefs.Level);
    }

    /// <summary>
    /// For example, level 3 resolves to the resource path LevelStackRun/LevelDatas/LevelStackRun_3.
    /// </summary>
    public override string GetDataPath(int level)
    {
        return string.Format("LevelStackRun/LevelDatas/LevelStackRun_{0}", level);
    }

    /// <summary>
    /// Loads the city and road materials only when they are unassigned. The road colours from
    /// config are written only on that first load, onto the loaded material asset itself.
    /// </summary>
    public override void Initial()
    {

        playerState = PlayerState.None;

        if (cityMaterial == null)
        {
            cityMaterial = Resources.Load<Material>("LevelStackRun/Prefabs/LevelStackRunCityCube");
        }
        if (roadMaterial == null)
        {
            roadMaterial = Resources.Load<Material>("LevelStackRun/Prefabs/Checkerboard");
            roadMaterial.SetColor("_BlackColor", LevelStackRun.config.RoadBlackColor);
            roadMaterial.SetColor("_WhiteColor", LevelStackRun.config.RoadWhiteColor);
        }

        // Cleared before the coroutine starts, so Update stays idle through the whole asynchronous
        // setup.
        isInitial = false;
        StartCoroutine(InitialAsync());
    }

    private IEnumerator InitialAsync()
    {
        // The controller's Length and positions are read right after this loop, so the loop waits
        // until the controller reports it is initialized.
        InitSplineController();
        while(!splineController.IsInitialized)
        {
            yield return null;
        }
        // The run starts 2% along the spline; on a 500-unit spline that is 10 units in.
        splineController.InitialPosition = splineController.Length * 0.02f;
        splineController.Position = splineController.InitialPosition;
        // The order matters: TranslationTo writes player colours, so the player must exist first,
        // and InitTowers samples the now-ready controller.
        InitPlayer();
        TranslationTo(data.playerColType, 0);
        InitTowers();

        // Resets the revive state and the unbeatable timestamp before play can begin.
        DidBeginTheLevel();
        if (GTData.Snow)
        {
            var snowRoot = transform.Find("Snow Mesh");
            var snowMeshes = snowRoot.GetComponentsInChildren<MeshRenderer>();
            // Each snow mesh gets its paintable components and a 256 by 2048 paint texture size.
            // The sizes are set before Activate is called below.
            for (int i=0;i<snowMeshes.Length;i++)
            {
                var p3dIn = snowMeshes[i].gameObject.GET<P3dPaintable>();
                var p3dWr = p3dIn.gameObject.GET<P3dPaintableTexture>();
                var p3dCl = p3dIn.gameObject.GET<P3dMaterialCloner>();
                p3dWr.Width  = 256;
                p3dWr.Height = 2048;
            }
            
            // One frame passes between setting the sizes and collecting and activating every
            // paintable texture under the snow root.
            yield return null;
            p3dPaintableTextures = snowRoot.GetComponentsInChildren<P3dPaintableTexture>();
            for (int i = 0; i < p3dPaintableTextures.Length; i++)
            {
                p3dPaintableTextures[i].useInstantiateMaterial = true;
                p3dPaintableTextures[i].Activate();
            }
        }

        // The level counts as ready before the 0.2 second pause, and the world is switched to
        // GameReady only after it.
        LevelStackRun.isInitial = true;
        yield return new WaitForSeconds(0.2f);

        GTWorld.Instance.GameStateChange(GameState.GameReady);
    }

    /// <summary>
    /// The player is a tower with num 1 and index 0, placed at the controller and parented to it,
    /// so it follows the spline. Passing -1 as the last argument keeps the prefab's name. Gravity
    /// is off, and rotation and Y position are frozen, so collisions cannot tip or lift it.
    /// </summary>
    void InitPlayer()
    {
        player = AddTowner(1, 0,data.playerColType, splineController.transform.position, splineController.transform.rotation,-1);
        player.transform.parent = splineController.transform;
        player.isPlayerControl = true;
        player.Generate();
        player.Initial();
        Rigidbody rigidbody = GTTools.GET<Rigidbody>(player.gameObject);
        rigidbody.useGravity = false;
        rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
        Camera mainCamera = splineController.GetComponentInChildren<Camera>(true);
        mainCamera.gameObject.SetActive(true);

        playerState = PlayerState.Move00;
    }
    /// <summary>
    /// Casts two rays straight down from one unit above the paint sphere, offset 0.5 and then 1.0
    /// units back along playerDirection. Each ray hits only colliders on layer 10. A hit is painted
    /// at a point lifted 0.1 along the surface normal, using that normal. Nothing happens without a
    /// player or a camera.
    /// </summary>
    protected void PaintAt(bool preview, float pressure)
    {
        if (player == null)
        {
            return;
        }

        var camera = P3dHelper.GetCamera(null);

        if (camera != null)
        {
            for (int i = 0; i < 2; i++)
            {
                var hit = default(RaycastHit);
                // First clean the pos later behind the roller
                var ray = new Ray(p3DPaintSphere.transform.position + p3DPaintSphere.transform.up - playerDirection * 0.5F * (i + 1),
                                  -p3DPaintSphere.transform.up);

                if (Physics.Raycast(ray, out hit, float.PositiveInfinity, 1 << 10))
                {
                    var hitP = hit.point;
                    var hitN = -ray.direction;

                    hitP += hit.normal * 0.1F;
                    hitN =  hit.normal;
                    p3DPaintSphere.HandleHit(hitP, hitN, preview, pressure);
                }
            }
        }
    }
    /// <summary>
    /// The controller is found only when the static field is empty. Its speed is zeroed, so nothing
    /// moves until GameStateChange(Gameplay) sets it. The spline is taken from this level's "Input
    /// Spline Path" child. The speed-up lines and ring under the controller's camera are cached
    /// here for ShowSpeedup.
    /// </summary>
    void InitSplineController()
    { 
        if(splineController == null)
        {
            GameObject levelStackRunController = GameObject.Find("LevelStackRunController");
            splineController = levelStackRunController.GetComponent<SplineController>();
        }
        curveSpline= transform.Find("Input Spline Path").GetComponentInChildren<CurvySpline>();
        if (splineController != null)
        {
            splineController.Speed = 0;
            splineController.Spline = null;
            splineController.Spline = curveSpline;
            splineController.enabled = true;
            Camera camera = splineController.GetComponentInChildren<Camera>(true);
            lineRoot = camera.transform.Find("Lines");
            lineSpriteRenderers = lineRoot.GetComponentsInChildren<SpriteRenderer>();
            yuanquanSpriteRenderer = camera.transform.Find("yuanquan").GetComponent<SpriteRenderer>();
            splineController.Refresh();
          
        }

        // An existing TowerRoot is reused; otherwise a new one is created. Its local transform is
        // reset, because spawned objects are placed using spline positions as local positions.
        if (towerRoot == null)
        {
            GameObject go = GameObject.Find("TowerRoot");
            if (go == null)
            {
                towerRoot = new GameObject("TowerRoot").transform;
            }
            else
            {
                towerRoot = go.transform;
            }
            towerRoot.transform.localPosition = Vector3.zero;
            towerRoot.transform.localEulerAngles = Vector3.zero;
            towerRoot.transform.localScale = Vector3.one;
        }
    }
    /// <summary>
    /// Destroys earlier children of towerRoot first, so rebuilding does not duplicate objects. Each
    /// item's position is a fraction of the spline length; for example, 0.5 on a 400-unit spline is
    /// 200 units.
    /// </summary>
    void InitTowers()
    {
        if(towerRoot != null)
        {
            GTTools.DestroyChildren(towerRoot);
        }

        for (int i = 0; i < data.items.Count; i++)
        {
            var itemData = data.items[i];
            var rot = Quaternion.identity;
            var pos = Vector3.zero;
            splineController.GetPositionAndRotation(itemData.position * splineController.Length, out pos, out rot);
            switch (itemData.type)
            {
                // Each tower item adds one row of three towers across the track. For j = 0, 1 and
                // 2 the local-right offset is -1.5, 0 and +1.5 units. The rows get index i + 1,
                // which keeps 0 for the player.
                case LevelStackRunDataItem.ObjType.Towner:
                    ObstaclesCount++;
                    for (int j = 0; j < 3; j++)
                    {
                        AddTowner(itemData.towerNums[j], i + 1, itemData.towerColTypes[j], pos + rot * Vector3.right * 1.5f * (-1 + j), rot, j);
                    }
                    break;
                case LevelStackRunDataItem.ObjType.Carpet:
                    AddCarpet(pos, rot, itemData);
                    break;
            }
        }
        var rot1 = Quaternion.identity;
        var pos1 = Vector3.zero;
        // The finish line is placed at the same fraction at which Update enters Move100.
        splineController.GetPositionAndRotation(mFinishLinePosition * splineController.Length, out pos1, out rot1);
        AddFinishLine(pos1, rot1);
    }

    /// <summary>
    /// DontSave outside play mode keeps objects that were generated in the editor out of the saved
    /// scene.
    /// </summary>
    private void AddFinishLine(Vector3 pos, Quaternion rot)
    {
        var finishLinePrefab = Resources.Load<GameObject>("LevelStackRun/Prefabs/LevelStackRunFinishLine");
        var finishGo = Instantiate(finishLinePrefab);
        finishGo.transform.parent = towerRoot;
        finishGo.transform.localPosition = pos;
        finishGo.transform.localRotation = rot;
        var finishLine = finishGo.GET<LevelStackRunFinishLine>();
        finishLine.Generate();

        if (!Application.isPlaying)
        {
            finishGo.hideFlags = HideFlags.DontSave;
        }
    }
    /// <summary>
    /// When idx is 0 or more the tower is renamed, for example to "LevelStackRunTower 4-2" for
    /// index 4 and idx 2. Note that index is set after Generate has already run.
    /// </summary>
    private LevelStackRunTower AddTowner(int num, int index, LevelStackRunDataItem.ColType colType,  Vector3 pos, Quaternion rot, int idx = -1)
    {
        var towerPrefab = Resources.Load<GameObject>("LevelStackRun/Prefabs/LevelStackRunTower");
        var towerGo = Instantiate(towerPrefab);
        if (idx >= 0)
        {
            towerGo.name = $"LevelStackRunTower {index}-{idx}";
        }
        towerGo.transform.parent = towerRoot;
        towerGo.transform.localPosition = pos;
        towerGo.transform.localRotation = rot;
        var tower = towerGo.GET<LevelStackRunTower>();
        tower.num = num;
        tower.colorType = colType;
        tower.Generate();
        tower.index = index;
        if (!Application.isPlaying)
        {
            towerGo.hideFlags = HideFlags.DontSave;
        }
        return tower;
    }
    /// <summary>
    /// The snow-mode carpet prefab replaces the normal one when GTData.Snow is set. The carpet
    /// takes the item's carpet colour before it is generated.
    /// </summary>
    private LevelStackRunCarpet AddCarpet(Vector3 pos, Quaternion rot,LevelStackRunDataItem itemData)
    {
        GameObject carpetPrefab = null;
        if(GTData.Snow)
        {
            carpetPrefab = Resources.Load<GameObject>("LevelStackRun/Prefabs/LevelStackRunCarpet Snow");
        }
        else
        {
            carpetPrefab = Resources.Load<GameObject>("LevelStackRun/Prefabs/LevelStackRunCarpet");
        }
        var carpetGo = Instantiate(carpetPrefab);
        carpetGo.transform.parent = towerRoot;
        carpetGo.transform.localPosition = pos;
        carpetGo.transform.localRotation = rot;
        var carpet = carpetGo.GET<LevelStackRunCarpet>();
        carpet.colorType = itemData.carpetColType;
        carpet.Generate();
        if (!Application.isPlaying)
        {
            carpetGo.hideFlags = HideFlags.DontSave;
        }
        return carpet;
    }

    /// <summary>
    /// The player is detached from the controller and released before it is destroyed. Then every
    /// tower under this level, inactive ones included, is released and destroyed, and finally the
    /// level object itself.
    /// </summary>
    public override void Release()
    {
        if (player)
        {
            player.transform.parent = null;
            player.isPlayerControl = false;
            player.Release();
            Destroy(player.gameObject);
            player = null;
        }
        HideSpeedup();
        LevelStackRunTower[] allTower = GetComponentsInChildren<LevelStackRunTower>(true);
        for (int i = 0; i < allTower.Length; i++)
        {
            allTower[i].Release();
            Destroy(allTower[i].gameObject);
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Covers inactive towers too, and regenerates only their colour.
    /// </summary>
    public void ChangeAllTowersColor(LevelStackRunDataItem.ColType colorType)
    {
        LevelStackRunTower[] allTower = GetComponentsInChildren<LevelStackRunTower>(true);
        for (int i = 0; i < allTower.Length; i++)
        {
            allTower[i].colorType = colorType;
            allTower[i].GenerateColor();
        }
    }
    /// <summary>
    /// Picks the target colours from config for Red, Cyan or Yellow. The player's handle and
    /// progress colours change at once, and listeners get them through the event. A duration above
    /// zero snapshots the current scene colours and starts the one-second blend in Update, whatever
    /// its value. A duration of zero or less applies the targets to the city material, skybox, fog,
    /// ambient light and trail straight away.
    /// </summary>
    public void TranslationTo(LevelStackRunDataItem.ColType colorType, float duration)
    {
        switch (colorType)
        {
            case LevelStackRunDataItem.ColType.Red:
                targetCityColor = config.RedCityColor;
                targetSkyColor = config.RedSkyboxColor;
                targetFogColor = config.RedFogColor;
                targetAmbientLightColor = config.RedAmbientLightColor;
                targetTrailColor = config.RedTrailColor;
                player.HandlerColor = config.RedHandleColor;
                player.ProgressColor = config.RedProgressColor;
                break;
            case LevelStackRunDataItem.ColType.Cyan:
                targetCityColor = config.CyanCityColor;
                targetSkyColor = config.CyanSkyboxColor;
                targetFogColor = config.CyanFogColor;
                targetAmbientLightColor = config.CyanAmbientLightColor;
                targetTrailColor = config.CyanTrailColor;
                player.HandlerColor = config.CyanHandleColor;
                player.ProgressColor = config.CyanProgressColor;
                break;
            case LevelStackRunDataItem.ColType.Yellow:
                targetCityColor = config.YellowCityColor;
                targetSkyColor = config.YellowSkyboxColor;
                targetFogColor = config.YellowFogColor;
                targetAmbientLightColor = config.YellowAmbientLightColor;
                targetTrailColor = config.YellowTrailColor;
                player.HandlerColor = config.YellowHandleColor;
                player.ProgressColor = config.YellowProgressColor;
                break;
        }

        PlayerColorDidChangedEvent?.Invoke(player.ProgressColor, player.HandlerColor);
        if (duration > 0)
        {
            translationTimer = Time.time;
            currentCityColor = cityMaterial.GetColor("_Color");
            currentSkyColor = RenderSettings.skybox.GetColor("_Color");
            currentFogColor = RenderSettings.fogColor;
            currentAmbientLightColor = RenderSettings.ambientLight;
            if (player.trail)
            {
                currentTrailColor = player.trail.startColor;
            }
        }
        else
        {
            currentCityColor = targetCityColor;
            currentSkyColor = targetSkyColor;
            currentFogColor = targetFogColor;
            currentAmbientLightColor = targetAmbientLightColor;
            currentTrailColor = targetTrailColor;
            if (player.trail)
            {
                player.trail.startColor = currentTrailColor;
            }
            if (cityMaterial)
            {
                cityMaterial.SetColor("_Color", currentCityColor);
            }
            RenderSettings.skybox.SetColor("_Color", currentSkyColor);
            RenderSettings.fogColor = currentFogColor;
            RenderSettings.ambientLight = currentAmbientLightColor;
            translationTimer = -1;
        }

    }
    /// <summary>
    /// Builds only the spline link and the track objects, with no player, colours or coroutine.
    /// With the DontSave flags set outside play mode, this lays the level out in the editor. It
    /// reads the base class's level field rather than taking an argument.
    /// </summary>
    public void Generate()
    {
        data = Resources.Load<LevelStackRunData>(GetDataPath(level));

        InitSplineController();
        InitTowers();
    }



    /// <summary>
    /// The stage logic runs only during Gameplay and after InitialAsync has finished. On a
    /// 1000-unit spline the speed goes from 30 to 36 at 370 units, to 42 at 650 and to 18 at 992,
    /// and success is reported at 999. Once GameSuccess changes the state, the outer gameState
    /// check stops the calls repeating.
    /// </summary>
    void Update()
    {
        if (splineController != null && GTWorld.Instance.gameState == GameState.Gameplay && isInitial)
        {
            switch (playerState)
            {
                case PlayerState.None:
                    break;
                case PlayerState.Move00:
                    UpdateSpeedup();
                    if (splineController.Position >= 0.37F * splineController.Length)
                    {
                        playerState = PlayerState.Move25;
                        splineController.Speed = GetSpeed(1.2f);
                        speedUpTimer = Time.time;
                    }
                    break;
                case PlayerState.Move25:
                    UpdateSpeedup();
                    if (splineController.Position >= 0.65F * splineController.Length)
                    {
                        playerState = PlayerState.Move75;
                        splineController.Speed = GetSpeed(1.4f);
                        speedUpTimer = Time.time;
                    }
                    break;
                case PlayerState.Move75:
                    UpdateSpeedup();
                    if (splineController.Position >= mFinishLinePosition * splineController.Length)
                    {
                        playerState = PlayerState.Move100;
                        splineController.Speed = GetSpeed(0.6f);
                        ArriveLinePositionUIAnimation();
                    }
                    break;
                case PlayerState.Move100:
                    UpdateSpeedup();
                    if (splineController.Position >= mSuccessAndStopPosition * splineController.Length)
                    {
                        GTWorld.Instance.GameStateChange(GameState.GameSuccess, GameOverType.Success);
                    }
                    break;
            }
            // In snow mode each frame paints behind the player. Between 5% and 95% of the spline
            // it also spawns four snow particles: items 0 and 2 go to the left and items 1 and 3
            // to the right, about 0.6 ± 0.1 units out, oscillating with sin(Time.time * 200).
            // Items 2 and 3 sit one unit further back, and all are 0.1 up in the player's frame.
            if (GTData.Snow)
            {
                var dir = (player.transform.position - lastPlayerPosition);
                dir.Normalize();
                lastPlayerPosition = player.transform.position;
                playerDirection = dir;
                PaintAt(false, 0);
                if (splineController != null && splineController.Position <= splineController.Length * 0.95f
                                         && splineController.Position >= splineController.Length * 0.05f)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        var snowItemGo = GTResourceManager.Instance.GetInstantiateGameObjectByPrefab(snowPrefab);
                        var moveAmount = Vector3.zero;
                        if (i % 2 == 0)
                        {
                            moveAmount = Vector3.left * (0.6f + Mathf.Sin(Time.time * 200) * 0.1f);
                        }
                        else
                        {
                            moveAmount = -Vector3.left * (0.6f + Mathf.Sin(Time.time * 200) * 0.1f);
                        }
                        snowItemGo.transform.position = player.transform.position + player.transform.rotation * (moveAmount + Vector3.up * 0.1f + (i > 1 ? Vector3.back : Vector3.zero));
                        LevelStackRunSnowItem snowItem = snowItemGo.GET<LevelStackRunSnowItem>();
                        snowItem.Play(splineController.Position);
                        if (!snowItems.Contains(snowItem))
                        {
                            snowItems.Add(snowItem);
                        }
                        count++;
                    }
                }
            }
        }
        // Each frame moves the colours by deltaTime * 2 of the remaining gap, for one second. At
        // 60 fps that is about 0.033 a frame, so roughly 13% of the gap remains when the timer
        // ends, and the colours stay there.
        if (translationTimer > 0)
        {
            if (Time.time - translationTimer < 1)
            {
                currentCityColor = Color.Lerp(currentCityColor, targetCityColor, Time.deltaTime * 2);
                currentFogColor = Color.Lerp(currentFogColor, targetFogColor, Time.deltaTime * 2);
                currentSkyColor = Color.Lerp(currentSkyColor, targetSkyColor, Time.deltaTime * 2);
                currentAmbientLightColor = Color.Lerp(currentAmbientLightColor, targetAmbientLightColor, Time.deltaTime * 2);
                currentTrailColor = Color.Lerp(currentTrailColor, targetTrailColor, Time.deltaTime * 2);
                if (cityMaterial)
                {
                    cityMaterial.SetColor("_Color", currentCityColor);
                }
                RenderSettings.skybox.SetColor("_Color", currentSkyColor);
                RenderSettings.fogColor = currentFogColor;
                RenderSettings.ambientLight = currentAmbientLightColor;
                if (player.trail)
                {
                    player.trail.startColor = currentTrailColor;
                }
            }
            else
            {
                translationTimer = -1;
            }
        }
    }

    /// <summary>
    /// Fades the progress slider out over 0.2 seconds with DOTween, then shows the ribbon effect.
    /// It relies on a "ColorStackGamePlayView" object with a "ProgressSlider" child holding a
    /// CanvasGroup.
    /// </summary>
    private void ArriveLinePositionUIAnimation()
    {
        var currentGamePlayCanvas = GameObject.Find("ColorStackGamePlayView").gameObject;
        var progressSliderCanvas = currentGamePlayCanvas.transform.Find("ProgressSlider");
        var progressSliderCanvasCG = progressSliderCanvas.GetComponent<CanvasGroup>();

        progressSliderCanvasCG.DOFade(0, 0.2f);

        ColouredRibbonEffect();
    }

    /// <summary>
    /// The ribbon is parented to the main camera at a fixed local offset, so it stays in view while
    /// the camera moves. It is destroyed after one second.
    /// </summary>
    private void ColouredRibbonEffect()
    {
        var colouredRibbonAsset = Resources.Load<GameObject>("Coloured_ribbon/ColorRibbon2");
        var mainCamera = GameObject.Find("Main Camera").gameObject;
        var effectInstance = Instantiate(colouredRibbonAsset, mainCamera.transform).transform;
        effectInstance.localPosition    = new Vector3(0.21f, -2.6f, 9f);
        effectInstance.localRotation    = Quaternion.Euler(Vector3.up);

        Destroy(effectInstance.gameObject, 1f);
    }

    /// <summary>
    /// The effect is shown for 1.2 seconds after a speed step and then hidden. Setting the timer to
    /// -1 stops later frames from hiding it again.
    /// </summary>
    private void UpdateSpeedup()
    {
        if (speedUpTimer > 0)
        {
            if (Time.time - speedUpTimer < 1.2F)
            {
                ShowSpeedup();
            }
            else
            {
                HideSpeedup();
                speedUpTimer = -1;
            }
        }
    }
    /// <summary>
    /// The ring scale is 1 + 20t during the first 0.3 seconds: 3 at 0.1 s and 7 at 0.3 s. Over 0.8
    /// seconds the lines shrink in x from 1 to 0, reaching 0.5 at 0.4 s. After each window the
    /// scales keep their last values until the next speed step.
    /// </summary>
    private void ShowSpeedup()
    {
        lineRoot.gameObject.SetActive(true);
        yuanquanSpriteRenderer.gameObject.SetActive(true);
        if (Time.time - speedUpTimer < 0.3F)
        {
            yuanquanSpriteRenderer.transform.localScale = Vector3.one * (1 + (Time.time - speedUpTimer) * 20);
        }
        if (Time.time - speedUpTimer < 0.8F)
        {
            for (int i = 0; i < lineSpriteRenderers.Length; i++)
            {
                lineSpriteRenderers[i].transform.localScale = new Vector3(1 - (Time.time - speedUpTimer) * 1 / 0.8F, 1, 1);
            }
        }
    }
    private void HideSpeedup()
    {
        lineRoot.gameObject.SetActive(false);
        yuanquanSpriteRenderer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Gameplay sets the speed from the current stage: 36, 42 or 18 for Move25, Move75 and Move100,
    /// and 30 otherwise. Failure and success both stop and forget every snow particle and halt the
    /// player, and failure also counts toward the revive limit.
    /// </summary>
    public override void GameStateChange(GameState state, GameOverType gameOverType = GameOverType.None)
    {
        switch (state)
        {
            case GameState.GameLoading:
                break;
            case GameState.GameReady:
                break;
            case GameState.Gameplay:
                // A revive resumes at the speed of the stage already reached.
                splineController.Speed = GetSpeed(playerState == PlayerState.Move25 ? 1.2f : playerState == PlayerState.Move75 ? 1.4f : playerState == PlayerState.Move100 ? 0.6f : 1);
                break;
            case GameState.GameFail:
                foreach(var snowItem in snowItems)
                {
                    snowItem.Stop();
                }
                snowItems.Clear();
                splineController.Speed = 0;
                MoreMountains.NiceVibrations.MMVibrationManager.Haptic(MoreMountains.NiceVibrations.HapticTypes.Failure);

                // Record failure
                DidRecordLevelFailure();

                break;
            case GameState.GameSuccess:
                foreach (var snowItem in snowItems)
                {
                    snowItem.Stop();
                }
                snowItems.Clear();
                splineController.Speed = 0;
                VibrationControl.Haptic(MoreMountains.NiceVibrations.HapticTypes.Success);

                break;
        }
    }


    /// <summary>
    /// The colour is keyed by its RGBA hex, so Color32(255, 0, 0, 255) becomes "FF0000FF". The
    /// first request for a colour clones the base item material and tints its _Color; later
    /// requests return that same instance.
    /// </summary>
    public static Material GetStackRunItemMaterialByColor(Color32 color32)
    {
        Material material = null;
        string strColor = ColorUtility.ToHtmlStringRGBA(color32);
        StackRunItemMaterials.TryGetValue(strColor, out material);
        if (material == null)
        {
            material = UnityEngine.Object.Instantiate(Resources.Load<Material>("LevelStackRun/Prefabs/LevelStackRunItem"));
            material.name = strColor;
            material.SetColor("_Color", color32);
            StackRunItemMaterials[strColor] = material;
        }
        return material;
    }

    /// <summary>
    /// The base speed is 30 units per second times the multiplier: 1.2 gives 36, 1.4 gives 42 and
    /// 0.6 gives 18.
    /// </summary>
    public static float GetSpeed(float speedMuti)
    {
        return 30*speedMuti;
    }

    #region REVIVE


    /// <summary>
    /// Failures in this run, whether revive is allowed, and the tower count restored by a revive.
    /// </summary>
    private int  mFailedTimes;
    private bool mEnableRevive;
    private int  mReviveLife;

    private void DidRecordLevelFailure()
    {
        mFailedTimes += 1;
    }

    /// <summary>
    /// GameFail counts the failure before this is asked. The first failure gives 1 and offers a
    /// revive if one is enabled; a second failure gives 2 and does not.
    /// </summary>
    public override bool ShouldPopReviveAlertAfterFailure()
    {
        if (mEnableRevive && mFailedTimes <= 1){
            return true;
        }
        return false;
    }

    /// <summary>
    /// Restores the player's count to the configured revive life and rebuilds it. It then resumes
    /// play at the current stage's speed through GameStateChange, and grants unbeatable seconds
    /// from now, with a matching alpha animation.
    /// </summary>
    public override void ReviveByVideo()
    {
        player.num = mReviveLife;
        player.Generate();
        GTWorld.Instance.GameStateChange(GameState.Gameplay, GameOverType.None);
        UnbeatableTimestampSeconds = TimeUtils.GetCurrentUTSeconds() + mReviveUnbeatableTime;
        player.BeginAlphaAnimation(mReviveUnbeatableTime);
    }

    public long UnbeatableTimestampSeconds;

    /// <summary>
    /// The comparison is inclusive. At level start the timestamp is set to the current second, so
    /// if that is 1000, checks made during second 1000 still return true.
    /// </summary>
    public override bool ShouldBeUnbeatable()
    {
        if (UnbeatableTimestampSeconds >= TimeUtils.GetCurrentUTSeconds()){
            return true;
        }
        return false;
    }

    /// <summary>
    /// Revive stays off unless remote config, its misc section and its revive_by_video entry all
    /// exist and enable it. The revive life and unbeatable time are read only when revive is
    /// enabled; otherwise they keep their earlier values.
    /// </summary>
    private void DidBeginTheLevel()
    {
        UnbeatableTimestampSeconds = TimeUtils.GetCurrentUTSeconds();
        mFailedTimes = 0;
        mEnableRevive = false;
        GiftRemoteConfig remote = Singleton<GiftConfigCache>.Instance.RemoteConfig;
        if (remote != null) {
            GiftMiscConfig misc = remote.misc_config;
            if (misc != null) {
                if (misc.revive_by_video != null) {
                    mEnableRevive = misc.revive_by_video.enable;
                    if (mEnableRevive) {
                        mReviveLife = misc.revive_by_video.revive_life;
                        mReviveUnbeatableTime = misc.revive_by_video.unbeatable_time;
                    }
                }

            }
        }
    }
    #endregion
}
