/*
 * Serializable container of initial player values: squad member strings, coin, gem and ticket
 * counts, parcels and a starting esport rank.
 */
using System;
using System.Collections.Generic;
using Scripts.Models.Settings.Parcels;
using UnityEngine;

[Serializable]
public class InitialPlayerDataSetting {
    public List<string> InitialSquadMembers;
    public int Coins;
    public int Gems;
    public List<ParcelModel> Parcels;
    public int Tickets;
    public int InitialEsportRank;
}
