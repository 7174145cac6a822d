/*
 * Serializable account settings holding one flag, true by default, for automatic social login.
 */
using System;
using UnityEngine.Scripting;

[Serializable]
public class PlayerDataAccountModel 
{
    public bool IsNeedAutoLoginToSocialNetwork = true;
}
