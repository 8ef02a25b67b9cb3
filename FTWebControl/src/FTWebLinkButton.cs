/*
 * Link button whose Text is translated on assignment and rendered as the link's content. The
 * setter passes the value to GetCultureSpecificValues, which consults the Hindi table only for the
 * exact UI culture hi-IN and the English table for any other culture. It stores the match, or the
 * original value, in ViewState["Text"]. RenderContents writes the getter's result, so the text
 * shown follows the culture in force when Text was set.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web.UI.Design;
using LORVETRO.GenericBL;

namespace FTWebControl
{
    /// <summary>
    /// Create Link button which use for nevigation and return sender directly
    /// </summary>
    [
     ToolboxData("<{0}:FTWebLinkButton runat=server></{0}:FTWebLinkButton>"),
     DefaultProperty("Text")
 ]
    public class FTWebLinkButton : System.Web.UI.WebControls.LinkButton
    {
        [
     Bindable(true),
     Category("Appearance"),
     DefaultValue(""),
     Localizable(true)
 ]
        /// <summary>
        /// Get And Set text from language file
        /// </summary>
        public string Text
        {
            get
            {
                string s = (string)ViewState["Text"];
                // A null entry becomes an empty string.
                return ((s == null) ? String.Empty : s);
            }

            set
            {
                // Reading Text afterwards returns the looked-up value, not necessarily what was
                // assigned here.
                GetCultureSpecificValues(value);
            }

        }

        public void GetCultureSpecificValues(string value)
        {
            try
            {
                // Exact string match on the culture name; "hi" or "en-US" both fall to the English
                // table.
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
                // Lookup failures store the untranslated value rather than propagating.
                ViewState["Text"] = value;
            }
        }
        /// <summary>
        /// Write text to web pages
        /// </summary>
        /// <param name="output"></param>
        protected override void RenderContents(HtmlTextWriter output)
        {
            // Writes this class's Text, the translated value, as the element content.
            output.Write(Text);
        }
    }
}
