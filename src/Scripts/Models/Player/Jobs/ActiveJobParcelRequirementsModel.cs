/*
 * Filter for parcel events: type and origin each match when the requirement is null, empty or
 * equal to the given value, and both must match.
 */
using System;

namespace Scripts.Models.Player.Jobs
{
    [Serializable]
    public class ActiveJobParcelRequirementsModel
    {
        public string Type = string.Empty;
        public string Origin = string.Empty;

        public bool IsFitted(string type, string origin)
        {
            bool isTypeFitted = string.IsNullOrEmpty(Type) || Type == type;
            bool isOriginFitted = string.IsNullOrEmpty(Origin) || Origin == origin;

            return isTypeFitted && isOriginFitted;
        }

        public override string ToString()
        {
            return string.Format("Type: {0}, Origin: {1}", Type, Origin);
        }
    }
}
