/*
 * Literal whose Text is run through a language table when assigned. GetCultureSpecificValues uses
 * DCHIValue when the thread's UI culture is exactly hi-IN and DCENValue otherwise. It stores the
 * matched string, or the value as given, in ViewState["Text"]. The getter reads that entry back,
 * substituting an empty string for null. No rendering is overridden here.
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
    /// FTWebLiteral
    /// </summary>
    [
     ToolboxData("<{0}:FTWebLiteral runat=server></{0}:FTWebLiteral>"),
     DefaultProperty("Text")
 ]
    public class FTWebLiteral : System.Web.UI.WebControls.Literal
    {
        [
   Bindable(true),
   Category("Appearance"),
   DefaultValue(""),
   Localizable(true)
]
        /// <summary>
        /// Get and Set the Text
        /// </summary>
        public string Text
        {
            get
            {
                string s = (string)ViewState["Text"];
                // Never returns null; an unset entry yields an empty string.
                return ((s == null) ? String.Empty : s);

            }

            set
            {
                // Example: in hi-IN, a key present in DCHIValue is stored as its mapped string; an
                // unknown key is stored as is.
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
                        ViewState["Text"] = LORVETRO.GenericBL.ResourceManager.DCHIValue[value];
                    }
                    else
                    {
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
                // If the lookup throws, the raw value is kept so the assignment still completes.
                ViewState["Text"] = value;
            }
        }
    }
}
