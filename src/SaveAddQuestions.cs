/*
 * Pairs a character name with its questions for serialization; the component declared below has no
 * members.
 */
using UnityEngine;

[System.Serializable]
public class CharacterQuestions
{
    public string characterName;
    public Question[] questions;
}

public class SaveAddQuestions : MonoBehaviour
{

}
