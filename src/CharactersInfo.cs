/*
 * Inspector data listing each character's colour, face sprite, name text id and lock flag.
 */
using System;
using UnityEngine;

public class CharactersInfo : MonoBehaviour
{
    [Serializable]
    public class CharacterInfo
    {
        public Color color;
        public Sprite face;
        public string name_id;
        public bool locked;
    }

    public CharacterInfo[] _characters;
}
