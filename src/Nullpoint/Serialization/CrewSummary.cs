/*
 * Small crew record that SetFromStats copies from a StatsModule: name, gender and portrait index.
 * GameSave keeps one at the same index as each CrewSave.
 */
using System.ComponentModel;
using RENNOTIA.Nullpoint.Modules;

namespace RENNOTIA.Nullpoint.Serialization
{
    [System.Serializable]
    public class CrewSummary
    {
        public string Name;
        [DefaultValue(GenderType.Male)] public GenderType Gender;
        [DefaultValue(0)] public int PortraitIndex;

        public void SetFromStats(StatsModule stats)
        {
            Name = stats.Name;
            Gender = stats.gender;
            PortraitIndex = stats.PortraitIndex;
        }
    }
}
