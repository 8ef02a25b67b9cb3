/*
 * Button whose Text is translated when it is assigned, not when it is read. The setter hands the
 * value to GetCultureSpecificValues, which looks it up in the Hindi table when the current
 * thread's UI culture is exactly hi-IN and in the English table otherwise. It then stores the
 * match, or the value itself, in view state under "Text". The getter only reads that entry back,
 * so the culture in force at assignment time decides the stored string.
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
    /// Custom Button control for Display nessesory fild
    /// </summary>
    [
            ToolboxData("<{0}:FTWebButton runat=server></{0}:FTWebButton>"),
            DefaultProperty("Text")
            ]
    public class FTWebButton : System.Web.UI.WebControls.Button
    {
        [
     Bindable(true),
     Category("Appearance"),
     DefaultValue(""),
     Localizable(true)
 ]
        /// <summary>
        /// Get and Set the test property
        /// </summary>
        public string Text
        {
            get
            {
                string s = (string)ViewState["Text"];
                // A missing entry reads as an empty string, so callers never get null.
                return ((s == null) ? String.Empty : s);

            }
            set
            {
                // The stored value can differ from what was assigned: in hi-IN, assigning a key
                // found in DCHIValue makes Text return the mapped string.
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
                // Any failure in the culture or table lookup falls back to the untranslated value,
                // so assigning Text does not throw from this method.
                ViewState["Text"] = value;
            }
        }
        /// <summary>
        /// Writes nothing as element content.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter output)
        {
        }

    }
}
