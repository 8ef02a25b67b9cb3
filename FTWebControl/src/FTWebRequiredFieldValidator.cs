/*
 * Required-field validator whose ErrorMessage is resolved through a language table on assignment.
 * GetCultureSpecificValues selects DCHIValue only for the exact UI culture hi-IN and DCENValue for
 * any other culture. It stores the mapped message, or the assigned text when the key is absent, in
 * ViewState["ErrorMessage"]. The getter returns that entry, mapping null to an empty string.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web.UI.Design;
using LORVETRO.GenericBL;


namespace FTWebControl
{
    /// <summary>
    /// Customer control for RequiredFieldValidator
    /// </summary>
    [
    ToolboxData("<{0}:FTWebRequiredFieldValidator runat=server></{0}:FTWebRequiredFieldValidator>"),
    DefaultProperty("ErrorMessage")
    ]
    public class FTWebRequiredFieldValidator : System.Web.UI.WebControls.RequiredFieldValidator
    {
        [
         Bindable(true),
         Category("Appearance"),
         DefaultValue(""),
         Localizable(true)
     ]
        /// <summary>
        /// Set and Get error message
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                string s = (string)ViewState["ErrorMessage"];
                // Callers get an empty string, never null, when no message is stored.
                return ((s == null) ? String.Empty : s);

            }

            set
            {
                // Example: in hi-IN, a key found in DCHIValue is stored as its mapped message,
                // while an unknown text is stored as written.
                GetCultureSpecificValues(value);

            }

        }

        public void GetCultureSpecificValues(string value)
        {
            try
            {
                if (System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() == "hi-IN")
                {
                    if (LORVETRO.GenericBL.ResourceManager.DCHIValue.ContainsKey(value))
                    {
                        ViewState["ErrorMessage"] = LORVETRO.GenericBL.ResourceManager.DCHIValue[value];
                    }
                    else
                    {
                        ViewState["ErrorMessage"] = value;
                    }

                }
                else
                {
                    if (LORVETRO.GenericBL.ResourceManager.DCENValue.ContainsKey(value))
                    {
                        ViewState["ErrorMessage"] = LORVETRO.GenericBL.ResourceManager.DCENValue[value];
                    }
                    else
                    {
                        ViewState["ErrorMessage"] = value;
                    }
                }
            }
            catch (Exception)
            {
                // Falls back to the untranslated message if the lookup throws, so setting
                // ErrorMessage still succeeds.
                ViewState["ErrorMessage"] = value;
            }
        }
    }
}
