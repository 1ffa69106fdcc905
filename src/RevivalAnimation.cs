/*
 * Rewinds the player's death fall to revive them. PlayerDead enables the component, stores the
 * death pose as frame 0 and sets up the revive price display. Update then samples every part's
 * pose every sixth frame until the first rigidbody slows below 1, fades sound, and after 1.5 s
 * StopRecord freezes the bodies, stops traps and shows the final screen. Revival pays with a
 * potion or crystals and freezes the bodies. _Revival then plays the samples backward while
 * refilling health, unfreezes, restarts traps, raises PlayerRevived, resets the ragdoll and
 * activates the ghost form ability.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class RevivalAnimation : MonoBehaviour {

    public AnimationCurve curve;
    public PlayerRagdollControl ragdoll;
    public Ability ghostFormAbility;
    public Text count;
    public Image icon;
    public Sprite crystalSprite;

    /// <summary>
    /// linked to the button
    /// </summary>
    public Button reviveButton;

    [HideInInspector]
    public Consumable potion;

    Transform metarig;
    Rigidbody[] rigidBodies;
    Transform[] parts;

    Vector3[][] positions;
    Quaternion[][] rotations;

    int frameMax;
    int frameCount;
    int frameId;
    bool isFreezed;
    int revivalCost;

    bool soundOff;

    void Start() {
        metarig = GetComponent<Transform>();
        rigidBodies = metarig.GetComponentsInChildren<Rigidbody>();
        // GetComponentsInChildren includes metarig itself. positions[i] and rotations[i] stay
        // index-aligned with parts[i].
        parts = metarig.GetComponentsInChildren<Transform>();
        frameMax = 100;

        positions = new Vector3[parts.Length][];
        rotations = new Quaternion[parts.Length][];
        for (int i = 0; i < parts.Length; i++) {
            positions[i] = new Vector3[frameMax];
            rotations[i] = new Quaternion[frameMax];
        }
        GameEvents.PlayerDead += OnPlayerDead;
        // Kept off until the player dies so Update records nothing before then.
        enabled = false;

        // The crystal price is read from Inventory when one exists, otherwise 60.
        revivalCost = Inventory.Instance != null ? Inventory.Instance.consumablePrefabs[23].consumable.price : 60;
    }

    void OnDestroy() {
        GameEvents.PlayerDead -= OnPlayerDead;
    }

    void Update() {
        float v = rigidBodies[0].velocity.magnitude;
        if (v < 1.0f) {
            enabled = false; //the ragdoll almost stoped

            MusicManager.FadeOut(2, "SoundVol");
            // Called by name, so renaming StopRecord breaks this silently.
            Invoke("StopRecord",1.5f);
        } else {
            // Grows storage by 60 before a write would overflow. At 100 stored samples the arrays
            // grow to 160, and the next sample goes into index 100.
            if (frameCount == frameMax) {
                frameMax += 60;
                for (int i = 0; i < parts.Length; i++) {
                    System.Array.Resize(ref positions[i], frameMax);
                    System.Array.Resize(ref rotations[i], frameMax);
                }
            }
            // frameId cycles 0 to 5, so one sample is stored per six Update calls.
            if (frameId == 5) {
                frameId = 0;
                frameCount++;
                for (int i = 0; i < parts.Length; i++) {
                    positions[i][frameCount - 1] = parts[i].position;
                    rotations[i][frameCount - 1] = parts[i].rotation;
                }
            } else {
                frameId++;
            }
        }
    }

    private void OnPlayerDead() {
        frameId = 0;
        // Counting starts at 1 because slot 0 is filled with the death pose just below.
        frameCount = 1;
        isFreezed = false;
        soundOff = false;
        for (int i = 0; i < parts.Length; i++) {
            positions[i][0] = parts[i].position;
            rotations[i][0] = parts[i].rotation;
        }

        // With no potions left, the price in crystals is shown, and the button is disabled when
        // the cash balance can't cover it.
        if (potion.count == 0) {
            icon.sprite = crystalSprite;
            count.text = revivalCost.ToString();
            if (SLManager.GetCashCount() < revivalCost)
                reviveButton.interactable = false;
        } else {
            count.text = potion.count.ToString();
        }
        this.enabled = true;
    }

    void StopRecord()
    {
        for (int i = 0; i < rigidBodies.Length; i++)
        {
            rigidBodies[i].constraints = RigidbodyConstraints.FreezeAll;
        }
        isFreezed = true;
        GameEvents.OnTrapsStop();
        FinalScreen.Show(LevelInfo.gameMode, false, FinalScreen.Buttons.MenuRetry, false);
    }

    public void Revival() {
        if (potion.count > 0) {
            potion.count--;
            count.text = potion.count.ToString();
            SLManager.DeleteItem(potion);
            SLManager.SetEquipedItem(Inventory.equipedItem);
        } else {
            ShopController.Instance.AddBalance(-revivalCost);
        }
        this.enabled = false;
        // If the player revives before StopRecord ran, the bodies are frozen here so physics
        // doesn't move them during playback.
        if (!isFreezed) {
            for (int i = 0; i < rigidBodies.Length; i++) {
                rigidBodies[i].constraints = RigidbodyConstraints.FreezeAll;
            }
        }
        FinalScreen.FadeOut(); 
        StartCoroutine(_Revival());
    }

    IEnumerator _Revival() {
        // Plays samples from frameCount-2 down to 0, starting from the last stored pose. t = 1 -
        // j/frameCount; with 10 samples, j=8 gives 0.2 and j=0 gives 1. The curve sets how many
        // frames each step takes: 1 snaps, more lerps from sample j+1 to j, and 0 skips the step
        // without waiting a frame.
        for (int j = frameCount - 2; j >= 0; j--) {
            float t = 1f - (float)(j) / frameCount;
            int count = (int)curve.Evaluate(t);
            for (int f = 0; f < count; f++) {
                if (count == 1) {
                    for (int i = 0; i < parts.Length; i++) {
                        parts[i].position = positions[i][j];
                        parts[i].rotation = rotations[i][j];
                    }
                } else {
                    for (int i = 0; i < parts.Length; i++) {
                        parts[i].position = Vector3.Lerp(positions[i][j + 1], positions[i][j], (float)(f + 1) / count);
                        parts[i].rotation = Quaternion.Lerp(rotations[i][j + 1], rotations[i][j], (float)(f + 1) / count);
                    }
                }
                yield return new WaitForEndOfFrame();
            }
            // Health climbs with t and ends at a fixed 100; both bars are set so no lagging
            // animation follows.
            Player.Instance.health = Mathf.Lerp(0f, 100f, t);
            Player.Instance.healthBar.value = Player.Instance.health;
            Player.Instance.damageBar.value = Player.Instance.health;
        }

        for (int i = 0; i < rigidBodies.Length; i++) {
            rigidBodies[i].constraints = RigidbodyConstraints.None;
        }

        GameEvents.OnTrapsStart();

        GameEvents.OnPlayerRevived();

        // Horizontal velocity is trimmed before the limb colliders are turned off again.
        ragdoll.ResetForces();
        ragdoll.DisableRagdoll();
        StatusBarItem sbItem = StatusBarLayout.Instance.AddItem(ghostFormAbility);
        sbItem.Activate();

        MusicManager.FadeIn(0.6f, "SoundVol");
    }
}
