/*
 * Base for IMGUI example menus. Each OnGUI first draws the subclass's controls through GetGui,
 * then the text of the last result if there is one. HandleResult turns an SDK result into that
 * text and logs it.
 */
using Facebook.Unity;
using UnityEngine;

namespace Facebook.Unity.Example
{
    /// <summary>
    /// Base of the example menus: draws the menu's GUI each OnGUI and shows the last result.
    /// </summary>
    internal abstract class MenuBase : MonoBehaviour
    {
        /// <summary>
        /// Stays empty until the first HandleResult, and while it is empty no result label is
        /// drawn.
        /// </summary>
        protected string LastResponse = string.Empty;

        protected abstract void GetGui();

        private void OnGUI()
        {
            GetGui();
            if (!string.IsNullOrEmpty(LastResponse))
            {
                GUILayout.Label(LastResponse);
            }
        }

        protected bool Button(string label)
        {
            return GUILayout.Button(label);
        }

        protected void LabelAndTextField(string label, ref string text)
        {
            GUILayout.Label(label);
            // IMGUI returns the edited text on every call, so the ref lets the caller keep it
            // between frames.
            text = GUILayout.TextField(text);
        }

        protected void HandleResult(IResult result)
        {
            // Checks run in order null, error, cancelled, success, so a cancelled result that
            // carries an error shows as an error.
            if (result == null)
            {
                LastResponse = "Null Response";
            }
            else if (!string.IsNullOrEmpty(result.Error))
            {
                LastResponse = "Error Response: " + result.Error;
            }
            else if (result.Cancelled)
            {
                LastResponse = "Cancelled Response: " + result.RawResult;
            }
            else
            {
                LastResponse = "Success Response: " + result.RawResult;
            }
            Debug.Log(LastResponse);
        }
    }
}
