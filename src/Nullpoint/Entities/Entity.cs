/*
 * Base asset type whose display name comes from an assigned LocalizedText. EditorName reads the
 * source text and can write Text only in the editor. Name reads Text directly. Validate checks
 * that a LocalizedText is assigned, and subclasses override it to add their own checks.
 */
using System;
using UnityEngine;
using RENNOTIA.Core;

namespace RENNOTIA.Nullpoint.Entities {
    [Serializable]
    public abstract class Entity : ScriptableObject {
        protected static Notify Log = NotifyManager.GetInstance<Entity>();

        [SerializeField]
        private Localization.LocalizedText _localizedName;

        public virtual string EditorName {
            get {
                // Missing text yields an empty string rather than null, here and in Name.
                if (_localizedName == null) return string.Empty;
                return _localizedName.GetSourceText();
            }
            // A set outside the editor, or with no LocalizedText assigned, only logs a warning and
            // changes nothing.
            set {
                if(!Application.isEditor) {
                    Log.Warning(this, "Name can only be set in this way in Editor.");
                    return;
                }

                if(_localizedName == null) {
                    Log.Warning(this, "Localized Text is null. Can't assign a new value " + name);
                    return;
                }

                // Writes Text, while the getter reads GetSourceText, so the two sides of this
                // property use different members.
                _localizedName.Text = value;
            }
        }

        public virtual string Name {
            get {
                if (_localizedName == null) return string.Empty;
                return _localizedName.Text;
            }
        }

        public void SetLocalizedText(Localization.LocalizedText localizedText) {
            _localizedName = localizedText;
        }

        public virtual bool Validate(bool logImmediately) {
            // The warning is labelled with the runtime type name, so subclasses are named
            // correctly.
            return ValidateName(GetType().Name, logImmediately);
        }

        /// <summary>
        /// Fails only when no LocalizedText is assigned, without looking at the text itself; with
        /// logImmediately false it fails silently.
        /// </summary>
        protected bool ValidateName(string entityTypeName, bool logImmediately) {
            if (_localizedName == null) {
                if(logImmediately) Log.Warning(this, "{0} '{1}' does not have a valid localizedText for its name.", entityTypeName, name);
                return false;
            }
            return true;
        }
    }
}
