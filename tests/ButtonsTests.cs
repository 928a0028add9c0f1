/*
 * Drives the buttons sample page, and ProbeButtons built on added canvases, checking click alerts,
 * the fill colour each mouse storyboard leaves on a rectangle, animation names and templates set
 * after Initialize, and what Dispose undoes. Run returns the page's output, one "alert: TEXT" line
 * per alert, so an empty string means no click fired.
 */
using System.Silverlight.Presentation;
using System.Silverlight.Presentation.Animation;
using GARRITRO;
using Xunit;

namespace Tests
{
    public class ButtonsTests
    {
        /// <summary>
        /// Reads the Color of the element's Fill brush, a "#AARRGGBB" string.
        /// </summary>
        private static string FillColor(Site site, string name) => (string)((System.Silverlight.DependencyObject)site.Value(name, "Fill")).GetValue("Color");

        [Fact]
        public void ButtonsPageAlertsOnClickAndPlaysItsStoryboards()
        {
            var site = new Site("_01_Buttons/Default.aspx");

            // Carriage returns are stripped so the expected lines match whatever newline the
            // output writer uses.
            Assert.Equal("alert: Ok\nalert: Cancel\n", site.Run("click buttonOk", "click buttonCancel").Replace("\r", ""));
            Assert.Equal("#FF00BFFF", FillColor(site, "buttonOk_rect"));

            // Leave, enter and down each leave a different colour, the one their storyboard ends
            // on.
            site.Run("leave buttonOk");
            Assert.Equal("#FF4682B4", FillColor(site, "buttonOk_rect"));
            site.Run("enter buttonOk");
            Assert.Equal("#FF87CEFA", FillColor(site, "buttonOk_rect"));
            site.Run("down buttonOk");
            Assert.Equal("#FF1E3A5F", FillColor(site, "buttonOk_rect"));

            // Released after leaving: the capture still brings the release to the button, but no click.
            Assert.Equal("", site.Run("leave buttonOk", "up buttonCancel"));
            // The release outside gave no click, the rectangle shows the leave colour, and a fresh
            // click still alerts.
            Assert.Equal("#FF4682B4", FillColor(site, "buttonOk_rect"));
            Assert.Equal("alert: Ok\n", site.Run("click buttonOk").Replace("\r", ""));

            // Pressed elsewhere and released over the button: no click.
            site.AddCanvas("<Canvas x:Name='outside' />");
            Assert.Equal("", site.Run("down outside", "enter buttonOk", "up buttonOk"));
        }

        /// <summary>
        /// Exposes the protected MouseDownAnim storyboard so a test can read the name a template
        /// gave it.
        /// </summary>
        private sealed class ProbeButton : Button
        {
            public Storyboard DownAnim => MouseDownAnim;
        }

        /// <summary>
        /// Adds a canvas holding one child named NAME_part at Opacity 0.5, then attaches and
        /// initializes a ProbeButton on the canvas; the template test targets that part.
        /// </summary>
        private static ProbeButton NewButton(Site site, string name)
        {
            site.AddCanvas("<Canvas x:Name='" + name + "'><Rectangle x:Name='" + name + "_part' Opacity='0.5' /></Canvas>");
            var button = new ProbeButton { Plugin = site.Plugin, Element = (UIElement)site.Find(name) };
            button.Initialize();
            return button;
        }

        [Fact]
        public void AnimationNameChangedAfterInitializeIsLookedUpAtOnce()
        {
            var site = new Site("_01_Buttons/Default.aspx");
            var button = NewButton(site, "probe");

            // Set after Initialize, the name at once picks up the page's buttonCancel_mouseDown
            // storyboard, so entering the probe recolours buttonCancel's rectangle.
            button.MouseEnterAnimName = "buttonCancel_mouseDown";
            Assert.Equal("buttonCancel_mouseDown", button.MouseEnterAnimName);
            site.Run("enter probe");
            Assert.Equal("#FF1E3A5F", FillColor(site, "buttonCancel_rect"));

            // A name that nothing has keeps the old name and storyboard.
            button.MouseEnterAnimName = "noSuchStoryboard";
            Assert.Equal("buttonCancel_mouseDown", button.MouseEnterAnimName);
        }

        [Fact]
        public void TemplatesGetTheElementsNameAndAFreshStoryboardName()
        {
            var site = new Site("_01_Buttons/Default.aspx");
            // The assertions show $targetname$ becomes the button's element name, so each copy
            // animates its own canvas and part, while $name$ gives way to a generated storyboard
            // name.
            const string template = "<Storyboard xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml' x:Name='$name$'>"
                + "<DoubleAnimationUsingKeyFrames Storyboard.TargetName='$targetname$_part' Storyboard.TargetProperty='(UIElement.Opacity)'>"
                + "<SplineDoubleKeyFrame KeyTime='00:00:00.2' Value='1' /></DoubleAnimationUsingKeyFrames>"
                + "<DoubleAnimationUsingKeyFrames Storyboard.TargetName='$targetname$' Storyboard.TargetProperty='(Canvas.Left)'>"
                + "<SplineDoubleKeyFrame KeyTime='00:00:00.2' Value='7' /></DoubleAnimationUsingKeyFrames></Storyboard>";
            var first = NewButton(site, "first");
            var second = NewButton(site, "second");

            first.MouseDownTemplate = template;
            second.MouseDownTemplate = template;
            // Only first is pressed: its part goes to Opacity 1 and it moves to Canvas.Left 7,
            // while second's part stays at 0.5.
            site.Run("down first", "up first");

            Assert.Equal(1.0, site.Value("first_part", "Opacity"));
            Assert.Equal(7.0, site.Value("first", "Canvas.Left"));
            Assert.Equal(0.5, site.Value("second_part", "Opacity"));
            // Each copy of the template gets its own name, and Find returns the same storyboard by
            // it.
            Assert.StartsWith("__sct_generated_", first.DownAnim.Name);
            Assert.NotEqual(first.DownAnim.Name, second.DownAnim.Name);
            Assert.Same(first.DownAnim, site.Find(first.DownAnim.Name));
        }
    
        [Fact]
        public void DisposedButtonNoLongerClicksAndFreesItsElement()
        {
            var site = new Site("_01_Buttons/Default.aspx");
            var button = NewButton(site, "probe");
            int clicks = 0;
            button.add_click((sender, args) => clicks++);
            site.Run("click probe");
            Assert.Equal(1, clicks);

            // After Dispose the click handler stops running and no behavior is found for the
            // element any more.
            button.Dispose();
            site.Run("click probe");
            Assert.Equal(1, clicks);
            Assert.Null(AgBehavior.FindBehaviorByUIElement((UIElement)site.Find("probe")));
        }
    }
}
