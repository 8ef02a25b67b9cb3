/*
 * Hyperlink whose Text is translated on assignment and written as the link content. The setter
 * calls GetCultureSpecificValues, which picks the Hindi table for the exact UI culture hi-IN and
 * the English table otherwise. It stores the translation, or the value unchanged if no key
 * matches, in ViewState["Text"]. RenderContents then writes this class's Text getter result, so
 * the page shows the translated string.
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
    /// Customer control for HyperLink
    /// </summary>
    [
    ToolboxData("<{0}:FTWebHyperLink runat=server></{0}:FTWebHyperLink>"),
    DefaultProperty("Text")
    ]
    public class FTWebHyperLink : System.Web.UI.WebControls.HyperLink
    {
        [
     Bindable(true),
     Category("Appearance"),
     DefaultValue(""),
     Localizable(true)
 ]
        /// <summary>
        /// Get and Set Text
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
                // The culture is read from the executing thread at the moment of assignment;
                // changing the culture later does not re-translate a stored Text.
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
                // Any exception from the lookup leaves the untranslated value in view state.
                ViewState["Text"] = value;
            }
        }
        /// <summary>
        /// Write Text on clien brouser
        /// </summary>
        /// <param name="output"></param>
        protected override void RenderContents(HtmlTextWriter output)
        {
            // Writes the translated string from this class's Text property as the element content,
            // in place of the base content rendering.
            output.Write(Text);
        }
    }
}
