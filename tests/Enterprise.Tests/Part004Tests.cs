/*
 * Checks that the FTWeb label, check box and required-field validator show a text key through
 * ResourceManager's per-language dictionaries according to the thread's UI culture, and show the
 * key itself when no entry exists. Show sets the culture, builds the three controls and renders
 * each through Render. The culture and the configuration field are both put back in finally
 * blocks, so each call leaves the thread and process as it found them.
 */
using System;
using System.Globalization;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Web.UI;
using FTWebControl;
using LORVETRO.GenericBL;
using Xunit;

// Rendering briefly swaps the process-wide configuration system (see Render): no test runs beside it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Enterprise.Tests
{
    public class Part004Tests
    {
        // Under the test host, Mono's System.Web swaps in a configuration system that no longer reads
        // this assembly's config on the first render; the original goes back for the other tests.
        static string Render(Control c)
        {
            // The private static configSystem field is read by reflection and written back in the
            // finally, so a swapped configuration system lasts only for one render, even when
            // rendering throws.
            FieldInfo configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            object saved = configSystem.GetValue(null);
            try
            {
                var sw = new StringWriter();
                c.RenderControl(new HtmlTextWriter(sw));
                return sw.ToString();
            }
            finally { configSystem.SetValue(null, saved); }
        }

        // Sets each control's text under the given UI culture and renders them as a page does.
        static string[] Show(string culture, string text)
        {
            // The old UI culture is kept so the finally can restore it; otherwise hi-IN would stay
            // on this thread for the tests run after it.
            CultureInfo old = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
                var label = new FTWebLabel { Text = text };
                // The check box and the validator get IDs because the expected check box markup
                // names "cb" in its label's for attribute.
                var box = new FTWebCheckBox { ID = "cb", Text = text };
                var validator = new FTWebRequiredFieldValidator { ID = "rv", ErrorMessage = text };
                return new[] { Render(label), Render(box), Render(validator) };
            }
            finally { Thread.CurrentThread.CurrentUICulture = old; }
        }

        [Fact]
        public void ShowsCaptionInUsersLanguage()
        {
            // Both shared static dictionaries get the P4Save entry here and lose it in the
            // finally, so other tests see them unchanged.
            ResourceManager.DCENValue["P4Save"] = "Save";
            ResourceManager.DCHIValue["P4Save"] = "सहेजें";
            try
            {
                foreach (var (culture, shown) in new[] { ("hi-IN", "सहेजें"), ("en-US", "Save") })
                {
                    string[] html = Show(culture, "P4Save");
                    Assert.Equal("<span>" + shown + "</span>", html[0]);
                    Assert.Contains("<label for=\"cb\">" + shown + "</label>", html[1]);
                    Assert.Contains(">" + shown + "</span>", html[2]);
                }
                // P4Other has no entry in either dictionary, so each control is expected to show
                // the key as it was given.
                string[] plain = Show("hi-IN", "P4Other");
                Assert.Equal("<span>P4Other</span>", plain[0]);
                Assert.Contains(">P4Other</label>", plain[1]);
                Assert.Contains(">P4Other</span>", plain[2]);
            }
            finally
            {
                ResourceManager.DCENValue.Remove("P4Save");
                ResourceManager.DCHIValue.Remove("P4Save");
            }
        }

        [Fact]
        public void NullTextIsStoredAsGiven()
        {
            // Null is expected to read back as an empty string and to render as an empty span.
            var label = new FTWebLabel { Text = null };
            var validator = new FTWebRegularExpressionValidator { ErrorMessage = null };
            Assert.Equal("", label.Text);
            Assert.Equal("<span></span>", Render(label));
            Assert.Equal("", validator.ErrorMessage);
        }
    }
}
