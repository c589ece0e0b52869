/*
 * Holds the dialogue data set up in the inspector: each character's font, panel colour and one
 * portrait per emotion, plus conversations made of ordered lines that each name a speaker, an
 * emotion and text. To resolve a line, pass its Character to GetCharacterInfo, then pass that
 * result and the line's emotion to GetCharacterSprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DialogueManager : MonoBehaviour {

    public static DialogueManager Instance;

    public enum Emotion {
        Sad, Happy, Angry, Scared, Confused
    }

    [Serializable]
    public class CharacterDialogue {
        public string Name;
        public Font font;
        public Sprite Sad, Happy, Angry, Scared, Confused;
        public Color panelColour;
    }

    public enum Character {
        Selnorio, Bow_Wow, Nigel, Mum, Jordan, Crazy_Clown
    }

    [Serializable]
    public class Conversation {
        public List<DialogueInteraction> Interactions = new List<DialogueInteraction>();
    }

    [Serializable]
    public class DialogueInteraction {
        public Character Character;
        public Emotion emotion;
        [TextArea] public string text;
    }

    public List<CharacterDialogue> Characters = new List<CharacterDialogue>();
    public List<Conversation> Conversations = new List<Conversation>();
    /// <summary>
    /// The first instance becomes the shared Instance; a later one removes only this component, not
    /// its GameObject.
    /// </summary>
    void Awake() {
        if(Instance == null) {
            Instance = this;
        } else {
            Destroy(this);
        }
    }

    public CharacterDialogue GetCharacterInfo(Character character) {
        // Indexes by the enum's ordinal, so Characters must be listed in the same order as the
        // Character enum (Selnorio first, Crazy_Clown last); a shorter list throws an out-of-range
        // exception.
        return Characters[(int)character];
    }

    public Sprite GetCharacterSprite(CharacterDialogue _character, Emotion _emote) {
        switch (_emote) {
            case Emotion.Angry:
                return _character.Angry;

            case Emotion.Confused:
                return _character.Confused;

            case Emotion.Happy:
                return _character.Happy;

            case Emotion.Sad:
                return _character.Sad;

            case Emotion.Scared:
                return _character.Scared;

        }
        // Reached only for values outside the five named emotions, such as an int cast to Emotion,
        // and those get the happy portrait.
        return _character.Happy;
    }

    void Start() {

    }

    void Update() {

    }
}
