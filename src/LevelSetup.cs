/*
 * Holds a level's art, audio and naming data as a Unity asset, and derives an upper-case parcel
 * suffix from the level name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class LevelSetup : ScriptableObject
{
    public UnityEngine.Sprite BORDER_TOP;
    public UnityEngine.Sprite BORDER_BOTTOM;
    public UnityEngine.Sprite BORDER_LEFT;
    public UnityEngine.Sprite BORDER_RIGHT;
    public AudioClip[] BattleEnviromentSounds;

    public Sprite BGImage;

    public string Name;
    public string FirstBossName;
    public AudioClip BossMusic;

    public int MapSetupsCount;

    public List<Sprite> ImagesToSetupTop;
    public List<Sprite> ImagesToSetupBottom;

    public string GetParcelsSufix()
    {
        // "MusicFestival" is mapped to "Festival"; for example, "MusicFestival" gives "FESTIVAL"
        // and "Forest" gives "FOREST".
        var parcelPrefix = Name == "MusicFestival" ? "Festival" : Name;

        // A null or empty name is returned unchanged.
        if (!String.IsNullOrEmpty(parcelPrefix))
        {
            parcelPrefix = parcelPrefix.ToUpper(CultureInfo.InvariantCulture);
        }

        return parcelPrefix;
    }
}
