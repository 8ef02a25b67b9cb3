/*
 * Label whose Text passes through a language table when set and is written out as the label's
 * content. GetCultureSpecificValues chooses DCHIValue when the UI culture is exactly hi-IN and
 * DCENValue for all others. It saves the mapped string, or the value itself when the key is
 * missing, under ViewState["Text"]. The getter and RenderContents both read that entry.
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
    /// Customer label for different language bind
    /// </summary>
    [
     ToolboxData("<{0}:FTWebLabel runat=server></{0}:FTWebLabel>"),
     DefaultProperty("Text")
]
    public class FTWebLabel : System.Web.UI.WebControls.Label
    {

        [
     Bindable(true),
     Category("Appearance"),
     DefaultValue(""),
     Localizable(true)
 ]
        /// <summary>
        /// Get And Set Text from language file
        /// </summary>
        public string Text
        {
            get
            {
                string s = (string)ViewState["Text"];
                // Returns an empty string when nothing has been stored.
                return ((s == null) ? String.Empty : s);
            }

            set
            {
                // Assigning the already translated string again treats it as a key, so it stays
                // unchanged unless it is itself a key in the table.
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
                // On any exception the value is stored untranslated, so setting Text still
                // succeeds.
                ViewState["Text"] = value;
            }
        }
        protected override void RenderContents(HtmlTextWriter output)
        {
            // Writes the stored, translated text as the label's inner content.
            output.Write(Text);
        }


    }
}
