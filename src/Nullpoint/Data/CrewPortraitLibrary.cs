/*
 * Asset listing male and female portrait entries. Each entry pairs a sprite with beard, hair and
 * eyewear objects, a hair material and a skin tone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Data {
    public class CrewPortraitLibrary : ScriptableObject {

        public List<PortraitObject> PortraitList_Male = new List<PortraitObject>();

        public List<PortraitObject> PortraitList_Female = new List<PortraitObject>();

    }

    [Serializable]
    public class PortraitObject {
        public Sprite sprite;
        public GameObject Beard;
        public GameObject Hair;
        public Material HairColor;
        public GameObject EyeWear;
        /// <summary>
        /// Entries created without an explicit tone default to olive.
        /// </summary>
        public SkinToneType SkinTone = SkinToneType.olive;
    }
}
