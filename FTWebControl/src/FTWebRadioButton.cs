/*
 * Radio button whose Text is translated once, at assignment. The setter calls
 * GetCultureSpecificValues, which picks the Hindi table only for the exact UI culture hi-IN and
 * the English table otherwise. It stores the mapped string, or the original when no key matches,
 * in ViewState["Text"]. The getter returns that entry, with null read as an empty string.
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
    /// FTWebRadioButton
    /// </summary>
    [
    ToolboxData("<{0}:FTWebRadioButton runat=server></{0}:FTWebRadioButton>"),
    DefaultProperty("Text")
    ]
    public class FTWebRadioButton : System.Web.UI.WebControls.RadioButton
    {
        [
     Bindable(true),
     Category("Appearance"),
     DefaultValue(""),
     Localizable(true)
 ]
        public string Text
        {
            get
            {
                string s = (string)ViewState["Text"];
                return ((s == null) ? String.Empty : s);
            }

            set
            {
                // The culture in force at this moment decides the stored string; later culture
                // changes do not update it.
                GetCultureSpecificValues(value);
            }

        }

        public void GetCultureSpecificValues(string value)
        {
            try
            {
                // Any culture name other than exactly "hi-IN" uses the English table.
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
                // Any exception during lookup leaves the untranslated value stored.
                ViewState["Text"] = value;    
            }
        }
    }
}
