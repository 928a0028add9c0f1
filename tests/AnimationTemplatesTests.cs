/*
 * Drives the animation-templates sample page through Site: Run feeds named pointer actions
 * ("click", "enter", "down", "leave", "up") and Value reads element properties back. The first two
 * tests follow the page's radio and check lists, whose dots show through Opacity and whose
 * selections are echoed in text blocks. The third builds ToggleButtons on added canvases and
 * counts a ToggleButtonList's selectionChanged events in both behaviours.
 */
using System.Silverlight.Presentation;
using GARRITRO;
using Xunit;

namespace Tests
{
    public class AnimationTemplatesTests
    {
        private const string PagePath = "_02_AnimationTemplates/Default.aspx";

        private static object Text(Site site, string name) => site.Value(name, "Text");

        [Fact]
        public void DownloadedTemplatesAnimateTheRadioAndCheckLists()
        {
            var site = new Site(PagePath);

            // Clicking radio3 after radio1 leaves one selection, and radio1's dot goes back to
            // Opacity 0.
            site.Run("click radio1", "click radio3");
            Assert.Equal("Selection: radio3", Text(site, "txtSelectedRadio"));
            Assert.Equal(0.0, site.Value("radio1_dot", "Opacity"));
            Assert.Equal(1.0, site.Value("radio3_dot", "Opacity"));

            // Check0 clicked twice is unchecked again, so only Check2 remains; the check list then
            // keeps several selections, joined by ", ".
            site.Run("click Check0", "click Check2", "click Check0");
            Assert.Equal("Selection: Check2", Text(site, "txtSelectedCheck"));
            site.Run("click Check4");
            Assert.Equal("Selection: Check2, Check4", Text(site, "txtSelectedCheck"));

            // checkEnter.xaml, from the downloaded zip, coloured the entered box.
            site.Run("enter Check1");
            Assert.Equal("#FFB0E0E6", ((System.Silverlight.DependencyObject)site.Value("Check1_box", "Fill")).GetValue("Color"));
        }

        [Fact]
        public void ToggleFlipsOnlyOnAPressReleasedInsideIt()
        {
            var site = new Site(PagePath);

            // A press that leaves before its release, and a press elsewhere released inside, both
            // leave the selection empty.
            site.Run("enter radio2", "down radio2", "leave radio2", "up radio2");
            Assert.Equal("Selection: ", Text(site, "txtSelectedRadio"));
            site.Run("leave radio2", "down txtSelectedRadio", "enter radio2", "up radio2");
            Assert.Equal("Selection: ", Text(site, "txtSelectedRadio"));
            Assert.Equal(0.0, site.Value("radio2_dot", "Opacity"));

            site.Run("click radio2");
            Assert.Equal("Selection: radio2", Text(site, "txtSelectedRadio"));
            // A second click on the pushed radio unpushes it, so the radio list can end with
            // nothing selected.
            site.Run("click radio2");
            Assert.Equal("Selection: ", Text(site, "txtSelectedRadio"));
        }

        [Fact]
        public void RadioPushRaisesOneSelectionChangeAndCheckListKeepsSeveral()
        {
            var site = new Site(PagePath);
            var items = new System.ArrayList();
            for (int i = 0; i < 3; i++)
            {
                site.AddCanvas("<Canvas x:Name='t" + i + "' />");
                var button = new ToggleButton { Plugin = site.Plugin, Element = (UIElement)site.Find("t" + i) };
                button.Initialize();
                items.Add(button);
            }
            var list = new ToggleButtonList { Plugin = site.Plugin, Items = items };
            int changes = 0;
            list.add_selectionChanged((sender, args) => changes++);
            list.Initialize();

            // In the default behaviour pushing t1 unpushes t0, yet only one change is counted for
            // each click.
            site.Run("click t0", "click t1");
            Assert.Equal(2, changes);
            Assert.Equal(1, list.SelectedItems.Length);
            Assert.Same(items[1], list.SelectedItems[0]);
            Assert.False(((ToggleButton)items[0]).IsPushed);

            // After the switch t1 stays pushed and t2 and t0 join it: three selected, four changes
            // in all.
            list.Behavior = ToggleButtonListBehavior.CheckboxButtonList;
            site.Run("click t2", "click t0");
            Assert.Equal(4, changes);
            Assert.Equal(3, list.SelectedItems.Length);
        }
    }
}
