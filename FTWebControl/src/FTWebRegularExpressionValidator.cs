/*
 * Regular-expression validator whose ErrorMessage is translated when assigned. The setter passes
 * the text to GetCultureSpecificValues, which looks it up in DCHIValue when the UI culture is
 * exactly hi-IN and in DCENValue otherwise. It stores the result, or the text unchanged when no
 * key matches, under ViewState["ErrorMessage"]. The getter reads that entry, returning an empty
 * string when it is null.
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
    /// customer control for RegularExpressionValidator
    /// </summary>
    [
     ToolboxData("<{0}:FTWebRegularExpressionValidator runat=server></{0}:FTWebRegularExpressionValidator>"),
     DefaultProperty("ErrorMessage")
     ]
    public class FTWebRegularExpressionValidator : System.Web.UI.WebControls.RegularExpressionValidator
    {
        [
     Bindable(true),
     Category("Appearance"),
     DefaultValue(""),
     Localizable(true)
 ]
        /// <summary>
        /// Set and Get ErrorMessage
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                string s = (string)ViewState["ErrorMessage"];
                // An unset message reads as an empty string rather than null.
                return ((s == null) ? String.Empty : s);

            }

            set
            {
                // A message key assigned in markup or code is replaced by its table entry for the
                // current culture.
                GetCultureSpecificValues(value);

            }

        }

        public void GetCultureSpecificValues(string value)
        {
            try
            {
                // Exact match on the culture name; a neutral "hi" culture uses the English table.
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
                // On any lookup exception the message is stored untranslated.
                ViewState["ErrorMessage"] = value;
            }
        }
    }
}
