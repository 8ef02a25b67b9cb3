/*
 * Check box whose Text is resolved through a language table at assignment.
 * GetCultureSpecificValues uses DCHIValue only when the UI culture string equals "hi-IN" and
 * DCENValue for every other culture. It writes the matched entry, or the original value, into
 * ViewState["Text"]. The getter returns that entry, turning null into an empty string.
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
    /// customer control for chechbox
    /// </summary>
    [
        ToolboxData("<{0}:FTWebCheckBox runat=server></{0}:FTWebCheckBox>"),
        DefaultProperty("Text")
        ]
    public class FTWebCheckBox : System.Web.UI.WebControls.CheckBox
    {
        [
        Bindable(true),
        Category("Appearance"),
        DefaultValue(""),
        Localizable(true)
    ]
        /// <summary>
        /// Get and Set text property
        /// </summary>
        public string Text
        {
            get
            {
                string s = (string)ViewState["Text"];
                return ((s == null) ? String.Empty : s);

            }

            set
            {
                GetCultureSpecificValues(value);

            }

        }

        public void GetCultureSpecificValues(string value)
        {
            try
            {
                // The comparison is exact, so a neutral "hi" culture or any other Hindi variant
                // takes the English branch.
                if (System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() == "hi-IN")
                {
                    if (LORVETRO.GenericBL.ResourceManager.DCHIValue.ContainsKey(value))
                    {
                        ViewState["Text"] = LORVETRO.GenericBL.ResourceManager.DCHIValue[value];
                    }
                    else
                    {
                        // A key absent from the table is kept as typed, so plain text can be
                        // assigned directly.
                        ViewState["Text"] = value;
                    }

                }
                else
                {
                    if (LORVETRO.GenericBL.ResourceManager.DCENValue.ContainsKey(value))
                    {
                        ViewState["Text"] = LORVETRO.GenericBL.ResourceManager.DCENValue[value];
                    }
                    else
                    {
                        ViewState["Text"] = value;
                    }
                }
            }
            catch (Exception)
            {
                // If the lookup throws, the raw value is stored instead, so the assignment still
                // succeeds.
                ViewState["Text"] = value;
            }
        }
    }
}
