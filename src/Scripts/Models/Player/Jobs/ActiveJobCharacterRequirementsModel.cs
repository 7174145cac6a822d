/*
 * Serializable type and value pair for one character requirement, with a readable string form.
 */
using System;

namespace Scripts.Models.Player.Jobs
{
    [Serializable]
    public class ActiveJobCharacterRequirementsModel
    {
        public string Type;
        public string Value;

        public override string ToString()
        {
            return string.Format("Type: {0}, Value: {1}", Type, Value);
        }
    }
}
