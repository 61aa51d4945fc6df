/*
 * Builds and drives a stack of pooled body objects, one per unit of num, stacked upward from the
 * root. During Gameplay the player-controlled stack follows horizontal drag. On trigger contact it
 * recolours from carpets, and against towers it either absorbs a same-coloured tower's bodies or
 * loses bodies to a differently coloured one, entering the fail flow at zero. Colours come from
 * LevelStackRun.config through GenerateColor, while BeginAlphaAnimation temporarily swaps in a
 * pulsing transparent material. LevelStackRunTowerItem sits on each body and holds its running
 * tweens, so a new move can cancel the old one first.
 */
using System.Collections.Generic;
using DG.Tweening;
using EZCameraShake;
using MMO.Framework;
using UnityEngine;
using UnityEngine.Events;

public class LevelStackRunTower : MonoBehaviour
{

    public GameObject prefab;
    /// <summary>
    /// Body count; the collision code treats it as equal to bodys.Count and indexes bodys up to
    /// num.
    /// </summary>
    public int num = 0;
    /// <summary>
    /// Bodies ordered bottom to top: list index i is placed at GetLocalPosition(i).
    /// </summary>
    public List<GameObject> bodys = new List<GameObject>();
    /// <summary>
    /// Bodies knocked off by a differently coloured tower; they stay unparented in the world until
    /// Release returns them to the pool.
    /// </summary>
    public List<GameObject> diuqi = new List<GameObject>();
    public bool isPlayerControl = false;
    public LevelStackRunDataItem.ColType colorType = LevelStackRunDataItem.ColType.Cyan;
    public Color ProgressColor = Color.white;
    public Color HandlerColor = Color.white;
    public Material ProgressMat;
    public Material HandlerMat;
    /// <summary>
    /// Identity used by the player's touchTowners set, so each tower contact is counted once.
    /// </summary>
    [HideInInspector]
    public int index = 0;
    /// <summary>
    /// Converts drag pixels to local units: 100 pixels of horizontal drag move the stack 1 unit.
    /// </summary>
    private static float mobileSensitivity = 0.01f;
    private static float windowSensitivity = 0.01f;
    /// <summary>
    /// -Vector3.one marks that no drag is in progress, so the first frame of a press produces no
    /// jump.
    /// </summary>
    private Vector3 lastTouchPos;
    public TrailRenderer trail;
    /// <summary>
    /// Colour given to the trail and the alpha material; GenerateColor sets it to ProgressColor.
    /// </summary>
    private Color32 currentColor;
    private Material alphaMat;

    /// <summary>
    /// Indices of towers already touched since the last Initial, so repeated trigger entries from
    /// one tower count once.
    /// </summary>
    private HashSet<int> touchTowners = new HashSet<int>();
    [ContextMenu("生成")]
    public void Generate()
    {
        bodys.Clear();
        GTTools.DestroyChildren(transform);

        if (prefab == null)
            return;

        if (num > 0)
        {
            for (int i = 0; i < num; i++)
            {
                var go = GTResourceManager.Instance.GetInstantiateGameObjectByPrefab(prefab);
                go.transform.parent = transform;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = GetLocalPosition(i);
                go.transform.localEulerAngles = Vector3.zero;
                bodys.Add(go);
            }
            GenerateColor();
            if (isPlayerControl && !GTData.Snow)
            {
                var go2 = GTResourceManager.Instance.GetObject("LevelStackRun/Prefabs/LevelStackRunTrail");
                go2.transform.parent = transform;
                go2.transform.localScale = Vector3.one;
                go2.transform.localPosition = new Vector3(0, 0.15f, 0);
                go2.transform.localEulerAngles = Vector3.zero;
                trail = go2.GetComponentInChildren<TrailRenderer>();
                trail.Clear();
            }
        }
        else
        {
            gameObject.SetActive(false);
        }

        alphaMat = Instantiate(Resources.Load<Material>("LevelStackRun/Prefabs/LevelStackRunAlphaTowerItem"));
    }
    /// <summary>
    /// Stack slot height: index 0 sits at y 0.2 and each next body 0.225 higher, so index 3 is at y
    /// 0.875.
    /// </summary>
    public Vector3 GetLocalPosition(int i)
    {
        return new Vector3(0, i * 0.225f + 0.2f, 0);
    }
    /// <summary>
    /// Maps colorType to the configured tower, progress and handle colours. For None the tower
    /// stays white, and the progress and handle colours keep their previous values. Assigning
    /// sharedMaterial on every child MeshRenderer also replaces any alpha material.
    /// </summary>
    public void GenerateColor()
    {
        var towerColor = (Color32)Color.white;
        switch (colorType)
        {
            case LevelStackRunDataItem.ColType.Red:
                towerColor = (Color32)LevelStackRun.config.RedTowerColor;

                ProgressColor = LevelStackRun.config.RedProgressColor;
                HandlerColor = LevelStackRun.config.RedHandleColor;
                break;
            case LevelStackRunDataItem.ColType.Cyan:
                towerColor = (Color32)LevelStackRun.config.CyanTowerColor;

                ProgressColor = LevelStackRun.config.CyanProgressColor;
                HandlerColor = LevelStackRun.config.CyanHandleColor;
                break;
            case LevelStackRunDataItem.ColType.Yellow:
                towerColor = (Color32)LevelStackRun.config.YellowTowerColor;

                ProgressColor = LevelStackRun.config.YellowProgressColor;
                HandlerColor = LevelStackRun.config.YellowHandleColor;
                break;
        }
        ProgressMat = LevelStackRun.GetStackRunItemMaterialByColor(ProgressColor);
        HandlerMat = LevelStackRun.GetStackRunItemMaterialByColor(HandlerColor);
        var mat = LevelStackRun.GetStackRunItemMaterialByColor(towerColor);
        var renderers = GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].sharedMaterial = mat;
        }
        currentColor = ProgressColor;
    }

    /// <summary>
    /// Pulses the stack's transparency for duration seconds, then restores the normal colours.
    /// </summary>
    public void BeginAlphaAnimation(int duration)
    {
        var renderers = GetComponentsInChildren<MeshRenderer>();
        alphaMat.SetColor("_Color", currentColor);
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].sharedMaterial = alphaMat;
        }

        var animationTime = 0.25f;
        // Each loop lasts two 0.25 s halves, so a duration of 3 gives 6 loops that fill the 3
        // seconds.
        var loops = (int)(duration / (animationTime * 2));
        var s1 = DOTween.Sequence();
        var s2 = DOTween.Sequence();
        s2.Append(alphaMat.DOFloat(0, "_AlphaScale", 0))
            .Append(alphaMat.DOFloat(0.5f, "_AlphaScale", animationTime).SetEase(Ease.OutQuad))
            .Append(alphaMat.DOFloat(0, "_AlphaScale", animationTime).SetEase(Ease.OutQuad)).SetLoops(loops);
        // The callback at duration clears alphaMat, which stops Update from reapplying it, and
        // GenerateColor puts the opaque materials back.
        s1.Append(s2).InsertCallback(duration, () =>
        {
            alphaMat = null;
            GenerateColor();
        });
    }

    /// <summary>
    /// Returns the knocked-off and stacked bodies to the pool, skipping destroyed entries, and
    /// empties both lists; num is left unchanged.
    /// </summary>
    public void Release()
    {
        for (int i = 0; i < diuqi.Count; i++)
        {
            if (diuqi[i] != null)
                GTResourceManager.Instance.ReleaseInstantiateGameObject(diuqi[i]);
        }
        for (int i = 0; i < bodys.Count; i++)
        {
            if (bodys[i] != null)
                GTResourceManager.Instance.ReleaseInstantiateGameObject(bodys[i]);
        }
        diuqi.Clear();
        bodys.Clear();
    }

    /// <summary>
    /// Swaps the body prefab and rebuilds the stack at the root's local origin.
    /// </summary>
    public void ChangePrefab(GameObject prefab)
    {
        this.prefab = prefab;
        Generate();
        transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Resets drag state, position and touched-tower memory before a run.
    /// </summary>
    public void Initial()
    {
        lastTouchPos = -Vector3.one;
        transform.localPosition = Vector3.zero;
        touchTowners.Clear();
    }

    private void Update()
    {
        if (isPlayerControl && GTWorld.Instance.gameState == GameState.Gameplay)
        {
            var delta = Vector3.zero;
            var sensitivity = Application.isMobilePlatform ? mobileSensitivity : windowSensitivity;
            if (Input.GetMouseButton(0))
            {
                // Skips the first frame of a press, so the delta is always measured between two
                // real pointer positions.
                if (lastTouchPos != -Vector3.one)
                {
                    delta = Input.mousePosition - lastTouchPos;
                    delta = new Vector3(delta.x, 0, 0);
                    // With more than one touch, the per-frame delta is capped at 42 pixels.
                    if (Input.touchCount > 1)
                    {
                        delta = Vector3.ClampMagnitude(delta, 42);
                    }
                }
                lastTouchPos = Input.mousePosition;
                transform.localPosition += (delta * sensitivity);
            }
            else
            {
                lastTouchPos = -Vector3.one;
            }
            // Keeps the stack within x of -1.5 to 1.5 after the move.
            if (transform.localPosition.x > 1.5f)
            {
                transform.localPosition = new Vector3(1.5f, transform.localPosition.y, transform.localPosition.z);
            }
            if (transform.localPosition.x < -1.5f)
            {
                transform.localPosition = new Vector3(-1.5f, transform.localPosition.y, transform.localPosition.z);
            }

            if (trail)
            {
                trail.startColor = currentColor;
            }

            // While the level is unbeatable, the alpha material is reapplied every frame so that a
            // carpet recolour through GenerateColor does not replace it. The trail's start alpha
            // follows _AlphaScale.
            if (GTWorld.Instance.currentLevel.ShouldBeUnbeatable() && alphaMat != null)
            {
                var renderers = GetComponentsInChildren<MeshRenderer>();
                alphaMat.SetColor("_Color", currentColor);
                for (int i = 0; i < renderers.Length; i++)
                {
                    renderers[i].sharedMaterial = alphaMat;
                }

                if (trail)
                {
                    var trailColor = trail.startColor;
                    trailColor.a = alphaMat.GetFloat("_AlphaScale");
                    trail.startColor = trailColor;
                }
            }
        }
    }
    /// <summary>
    /// Handles triggers for the player stack during Gameplay only: layer 8 colliders are checked
    /// for a carpet, and layer 9 colliders for a tower.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (isPlayerControl && GTWorld.Instance.gameState == GameState.Gameplay)
        {
            switch (other.gameObject.layer)
            {
                case 8:
                    var carpet = other.GetComponent<LevelStackRunCarpet>();
                    if (carpet != null)
                    {
                        // TranslationTo runs only on an actual colour change, but the stack is
                        // recoloured on every carpet contact.
                        if (colorType != carpet.colorType)
                        {
                            LevelStackRun.current.TranslationTo(carpet.colorType, 1f);
                        }
                        colorType = carpet.colorType;
                        GenerateColor();
                    }
                    break;
                case 9:
                    var tower = other.GetComponent<LevelStackRunTower>();
                    if (tower != null)
                    {
                        // The index is recorded before any outcome, so a hit ignored while
                        // unbeatable is not counted again later; return ends the whole handler.
                        if (touchTowners.Contains(tower.index))
                            return;
                        touchTowners.Add(tower.index);

                        if (tower.colorType == colorType)
                        {
                            // Bodies are unparented first so that moving the root onto the tower
                            // does not drag them along; they keep their world positions.
                            for (int i = 0; i < num; i++)
                            {
                                bodys[i].transform.parent = null;
                            }
                            transform.position = tower.transform.position;
                            // The tower's bodies go to the bottom of the list and push the
                            // player's bodies above them. For example, 2 absorbed onto 3 gives
                            // indices 0–1 from the tower and 2–4 from the player.
                            bodys.InsertRange(0, tower.bodys);
                            for (int i = 0; i < tower.bodys.Count; i++)
                            {
                                tower.bodys[i].transform.parent = transform;
                            }
                            num += tower.num;
                            for (int i = 0; i < bodys.Count; i++)
                            {
                                var index = i;
                                // Old tweens are completed and killed first. Each body then glides
                                // to its new slot with a small scale pop, staggered by 0.025 s per
                                // index.
                                var marker = GTTools.GET<LevelStackRunTowerItem>(bodys[index].gameObject);
                                marker.KillTweens();
                                bodys[index].transform.parent = transform;
                                var pos = GetLocalPosition(index);
                                marker.tweeners.Add(bodys[index].transform.DOLocalMove(pos, 0.15f));
                                marker.tweeners.Add(bodys[index].transform.DOScale(1.2f, 0.075f).SetDelay(index * 0.025f));
                                marker.tweeners.Add(bodys[index].transform.DOScale(1f, 0.125f).SetDelay(index * 0.025f + 0.076f));
                                marker.tweeners.Add(bodys[index].transform.DOLocalRotate(Vector3.zero, 0.15f));
                            }
                            // The root slides back to local Y and Z zero while the bodies settle.
                            transform.DOLocalMoveZ(0, 0.15f);
                            transform.DOLocalMoveY(0, 0.15f);
                            VibrationControl.Haptic(MoreMountains.NiceVibrations.HapticTypes.MediumImpact);
                            // The absorbed tower's bodies were reparented, so destroying its
                            // object leaves them in this stack.
                            Destroy(tower.gameObject);
                        }
                        else
                        {
                            // While the level is unbeatable, a wrong-colour tower costs nothing.
                            if (GTWorld.Instance.currentLevel.ShouldBeUnbeatable())
                                return;

                            // The loss is the smaller of the two counts: num 5 against 3 leaves 2,
                            // and num 2 against 3 leaves 0.
                            var hurt_num = num - tower.num >= 0 ? tower.num : num;
                            var before_num = num;
                            num -= hurt_num;
                            if (num > 0)
                            {
                                for (int i = 0; i < before_num; i++)
                                {
                                    var index = i;
                                    bodys[index].transform.parent = null;
                                }
                                transform.position = tower.transform.position;
                                // The lowest hurt_num bodies move to diuqi and are dropped from
                                // bodys; they stay unparented where they stood.
                                for (int i = 0; i < hurt_num; i++)
                                {
                                    diuqi.Add(bodys[i]);
                                }
                                bodys.RemoveRange(0, hurt_num);
                                for (int i = 0; i < num; i++)
                                {
                                    var index = i;
                                    bodys[index].transform.parent = transform;
                                    var pos = GetLocalPosition(index);

                                    var marker = GTTools.GET<LevelStackRunTowerItem>(bodys[index].gameObject);
                                    marker.KillTweens();
                                    marker.tweeners.Add(bodys[index].transform.DOLocalMove(pos, 0.5f));
                                    marker.tweeners.Add(bodys[index].transform.DOLocalRotate(Vector3.zero, 0.5f));
                                }
                                transform.DOLocalMoveZ(0, 0.5f);
                                transform.DOLocalMoveY(0, 0.5f);
                                VibrationControl.Haptic(MoreMountains.NiceVibrations.HapticTypes.Warning);
                            }
                            else if (num == 0)
                            {
                                // At zero the camera shakes and the game enters GameFail. When the
                                // level offers no revive alert, it goes straight to GameFinished
                                // and the bodies are released.
                                var shake = new CameraShakeInstance(10, 4, 0.1f, 0.75f);
                                shake.PositionInfluence = Vector3.one * 0.15f;
                                shake.RotationInfluence = Vector3.one * 1f;
                                GTWorld.Instance.gameCamera.Shake(shake);
                                MoreMountains.NiceVibrations.MMVibrationManager.Haptic(MoreMountains.NiceVibrations.HapticTypes.HeavyImpact);
                                GTWorld.Instance.GameStateChange(GameState.GameFail, GameOverType.Fail);
                                if(!GTWorld.Instance.currentLevel.ShouldPopReviveAlertAfterFailure())
                                {
                                    GTWorld.Instance.GameStateChange(GameState.GameFinished, GameOverType.Fail);
                                    Release();
                                }
                            }
                        }
                    }
                    break;
            }
        }
    }
}

/// <summary>
/// A marker added to each body that holds the body's active tweens, so the next move can cancel
/// them.
/// </summary>
public class LevelStackRunTowerItem : MonoBehaviour
{
    public List<Tweener> tweeners = new List<Tweener>();

    public void KillTweens()
    {
        for (int i = 0; i < tweeners.Count; i++)
        {
            // Kill(true) completes each tween before killing it, which snaps the body to that
            // tween's end value.
            tweeners[i].Kill(true);
        }
        tweeners.Clear();
    }
}
