/*
 * Sets up the opening scene and runs its animation sequence. Start keeps one logo, assigns a
 * random tune and hands off to DragonbonesConfig. A single handler then advances every armature by
 * reacting to completion and frame events. The shared isAnimating flag gates StarGame until the
 * play icon's intro has finished.
 */
using UnityEngine;
using DragonBones;

public class OpenSceneControl : MonoBehaviour {

    bool isAnimating = true;
    public GameObject logoCN, logoEN, playIcon, UFO, command;
    GameObject logo;
    AudioSource bgmAudioSource;

    // Use this for initialization
    void Start () {
        // Only the chosen logo survives, so later code can treat the logo field as the one visible
        // armature.
        if (Configs.languageSuffix.Contains("cn")) {
            logo = logoCN;
            Destroy(logoEN);
        } else {
            logo = logoEN;
            Destroy(logoCN);
        }
        bgmAudioSource = GetComponent<AudioSource>();

        AudioClip[] clips = Resources.LoadAll<AudioClip>("Scenes/OpenScene/Audios/bgm");

        // The upper bound is exclusive for integers, so three clips give an index from 0 to 2.
        int randomIndex = Random.Range(0, clips.Length);

        // The clip is only assigned here; playback waits for the logo's frame event.
        bgmAudioSource.clip = clips[randomIndex];

        DragonbonesConfig();
    }

    // Update is called once per frame
    void Update () {}

    void DragonbonesConfig () {
        UnityArmatureComponent logoArmatureComponent = logo.GetComponent<UnityArmatureComponent>();
        UnityArmatureComponent playIconArmatureComponent = playIcon.GetComponent<UnityArmatureComponent>();
        UnityArmatureComponent UFOArmatureComponent = UFO.GetComponent<UnityArmatureComponent>();
        UnityArmatureComponent commandArmatureComponent = command.GetComponent<UnityArmatureComponent>();
        // All four armatures share one handler, which tells them apart by armature name or
        // userData. Only the logo also reports frame events.
        logoArmatureComponent.AddEventListener (EventObject.COMPLETE, animationEventHandler);
        logoArmatureComponent.AddEventListener (EventObject.FRAME_EVENT, animationEventHandler);
        playIconArmatureComponent.AddEventListener (EventObject.COMPLETE, animationEventHandler);
        UFOArmatureComponent.AddEventListener (EventObject.COMPLETE, animationEventHandler);
        commandArmatureComponent.AddEventListener (EventObject.COMPLETE, animationEventHandler);

        isAnimating = true;
        logoArmatureComponent.armature.animation.Play ("wait_01", 1, false);
        UFOArmatureComponent.armature.animation.Play ("wait_01", 1, false);
        // The play icon and command are frozen on their first frame until the logo's frame event
        // releases them.
        playIconArmatureComponent.armature.animation.GotoAndStopByFrame("wait_01");
        commandArmatureComponent.armature.animation.GotoAndStopByFrame("wait_01");
        // The handler's play-icon branch matches only when this object's name is "play".
        playIconArmatureComponent.armature.userData = playIcon.name;
    }
    void animationEventHandler (string type, EventObject eventObject) {
        if (type == EventObject.COMPLETE) {
            // The UFO cycles wait_01 to wait_04 and back again, playing each once.
            if (eventObject.armature.name == "ufo") {
                string nextAnimation = "";
                switch (eventObject.animationState.name) {
                    case "wait_01" :
                        nextAnimation = "wait_02";
                        break;
                    case "wait_02" :
                        nextAnimation = "wait_03";
                        break;
                    case "wait_03" :
                        nextAnimation = "wait_04";
                        break;
                    case "wait_04" :
                        nextAnimation = "wait_01";
                        break;
                }
                eventObject.armature.animation.Play(nextAnimation, 1, false);
            } else {
                if (eventObject.armature.userData as string == "play") {
                    if (eventObject.animationState.name == "wait_01") {
                        // Clearing the flag here lets StarGame respond once the play icon's intro
                        // has completed.
                        isAnimating = false; 
                        playIcon.GetComponent<UnityArmatureComponent>().armature.animation.Play("wait_02", 1, false);
                        command.GetComponent<UnityArmatureComponent>().armature.animation.Play("wait_01", 1, false);
                    } else if (eventObject.animationState.name == "wait_02"){
                        playIcon.GetComponent<UnityArmatureComponent>().armature.animation.Play("wait_03", 1, false);
                    } else if (eventObject.animationState.name == "wait_03") {
                        // After the intro, wait_02 and wait_03 alternate endlessly on the play
                        // icon.
                        playIcon.GetComponent<UnityArmatureComponent>().armature.animation.Play("wait_02", 1, false);
                    } else if (eventObject.animationState.name == "click") {
                        // The scene switch waits until the click animation has completed.
                        GameObject.Find("UI").SendMessage("LoadScene", "ThemeScene");
                    }
                } else {
                    if (eventObject.animationState.name == "wait_01") {
                        // A playTimes of -1 lets DragonBones use the animation's own default play
                        // count.
                        eventObject.armature.animation.Play("wait_02", -1, false);
                    }
                }
            }
        } else if (type == EventObject.FRAME_EVENT) {
            // Only the logo listens for frame events, so this starts the music and the play icon's
            // intro at the same time.
            bgmAudioSource.Play();
            playIcon.GetComponent<UnityArmatureComponent>().armature.animation.Play("wait_01", 1, false);
        }
    }

    public void StarGame () {
        if (isAnimating) {
            return;
        }
        // Logs "guide_1" before the click animation starts.
        IAPHelper.youmengTongji("guide_1");
        playIcon.GetComponent<UnityArmatureComponent>().armature.animation.Play("click", 1, false);
    }
}
