/*
 * Shows and edits one crew member's details. SetEntity fills the portrait, name field, level text
 * and coloured perk and quirk lists from the entity's stats, each only when its widget is
 * assigned. SetName takes new names from the input field and stores only non-empty ones. It also
 * toggles the invalid-name marker and raises SurvivorNameValid with the result.
 */
using System.Collections.Generic;
using System.Text;
using RENNOTIA.Nullpoint.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RENNOTIA.Nullpoint.UI
{
    /// <summary>
    /// Serializable so the event can be wired in the inspector. Its argument is whether the entered
    /// name is valid.
    /// </summary>
    [System.Serializable]
    public class SurvivorNameValid : UnityEvent<bool>
    {
        
    }
    public class SurvivorDetailUI : UIBehaviour
    {
        const string PERKS_COLOR = "#00ff00ff";
        const string QUIRKS_COLOR = "#ff0000ff";

        [SerializeField] Image _portrait;
        [SerializeField] InputField _input;
        /// <summary>
        /// Shown when the name is invalid and hidden otherwise.
        /// </summary>
        [SerializeField] GameObject _nameValid;
        [SerializeField] Text _level;
        [SerializeField] Text _perks;
        [SerializeField] Text _quirks;
        CompoundEntity _crewEntity;

        public SurvivorNameValid SurvivorNameValid = new SurvivorNameValid();

        /// <summary>
        /// Reused across calls. GetQualityText empties it before building each list.
        /// </summary>
        StringBuilder _stringBuilder = new StringBuilder();

        public void SetEntity( CompoundEntity crewEntity )
        {
            _crewEntity = crewEntity;
            // A null entity or null stats leaves every widget showing its previous values.
            if ( _crewEntity != null && _crewEntity.stats != null )
            {
                if ( _portrait )
                    _portrait.overrideSprite = _crewEntity.stats.Portrait.sprite;
                if ( _input )
                    _input.text = _crewEntity.stats.Name;
                if ( _nameValid )
                    _nameValid.SetActive( !IsNameValid( _crewEntity.stats.Name ) );
                if ( _level )
                    _level.text = $"Level {_crewEntity.stats.Level}";
                if ( _perks )
                    _perks.text = GetQualityText( _crewEntity.stats.Perks, PERKS_COLOR );
                if ( _quirks )
                    _quirks.text = GetQualityText( _crewEntity.stats.Quirks, QUIRKS_COLOR );
            }
        }

        public void SelectNameInput()
        {
            _input.Select();
        }

        static bool IsNameValid( string newName )
        {
            // Only null or empty names fail, so a name made only of spaces passes.
            return !string.IsNullOrEmpty( newName );
        }
        /// <summary>
        /// Assigned to GUI control.
        /// </summary>
        public void SetName( string newName )
        {
            bool valid = IsNameValid( newName );
            // Invalid names are not written, so stats keep the last valid name while listeners
            // still receive false.
            if ( valid && _crewEntity != null && _crewEntity.stats != null )
                _crewEntity.stats.Name = newName;
            if ( _nameValid )
                _nameValid.SetActive( !valid );
            SurvivorNameValid.Invoke(valid);
        }

        string GetQualityText( List<CrewQuality> qualities, string headerColor )
        {
            _stringBuilder.Length = 0;
            for ( int i = 0; i < qualities.Count; i++ )
            {
                var quality = qualities[ i ];
                // Entries are separated by a line break, with none after the last. Each entry is a
                // 14-size bold coloured header followed by its flavor text on the next line.
                if ( i > 0 )
                    _stringBuilder.AppendLine();
                _stringBuilder.AppendFormat( "<size=14><b><color={0}>{1}</color></b></size>\n{2}", headerColor, quality.DisplayName, quality.DisplayFlavor );
            }

            return _stringBuilder.ToString();
        }
    }
}
