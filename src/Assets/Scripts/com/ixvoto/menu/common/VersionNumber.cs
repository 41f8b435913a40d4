using UnityEngine;
using UnityEngine.UI;

namespace com.ixvoto.menu.common
{
    /// <summary>
    /// This class tracks the version number and applies
    /// the version to one or more text objects.  This updates
    /// the version number on login, creation, and game select screens.
    /// </summary>
    [DisallowMultipleComponent]
    public class VersionNumber : MonoBehaviour
    {
        /// <summary>
        /// Collection of text boxes which will be updated with the
        /// version number.
        /// </summary>
        [SerializeField] private Text[] versionTextBoxes;

        /// <summary>
        /// Copies the application build version to text boxes for
        /// display purposes.
        /// </summary>
        private void Start()
        {
            // The application version comes from the project's player settings.
            var versionString = Application.version;
            // A null array or empty array leaves every text unchanged, but a null entry in the
            // array throws.
            if(versionTextBoxes != null)
            {
                foreach(var textBox in versionTextBoxes)
                {
                    textBox.text = versionString;
                }
            }
        }
    }
}
