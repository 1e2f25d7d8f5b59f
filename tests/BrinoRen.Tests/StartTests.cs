/*
 * Smoke tests of the first screen: its four tabs and language toolbar, and the EN/中 switch, which
 * changes both the tab titles and messages that come from code.
 */
using Xunit;

namespace BrinoRen.Tests
{
    [Collection("App")]
    public class StartTests
    {
        private readonly AppFixture _app;

        public StartTests(AppFixture app) => _app = app;

        [Fact]
        public void StartShowsTheMainPageWithItsFourTabs()
        {
            var screen = _app.StartApp().Show();

            Assert.Contains("tabs: [BUY TICKET]  SEARCH A TRIP  Contact Number  TRACK", screen);
            Assert.Contains("toolbar: [EN] [中]", screen);
            // With the seed server, start raises no error alert.
            Assert.DoesNotContain("ERROR", screen);
        }

        [Fact]
        public void LanguageSwitchReachesPageTextsAndCodeStrings()
        {
            var screen = _app.StartApp();

            var chinese = screen.Run("tap 中");
            Assert.Contains("tabs: [购票]  搜索行程  联系电话  追踪", chinese);
            // A message the view model reads from AppResources follows the language too.
            Assert.Contains("ALERT 警告", screen.Run("tap 下一步"));

            var english = screen.Run("tap EN");
            Assert.Contains("tabs: [BUY TICKET]", english);
            // Back in English, the same NEXT tap shows the English alert.
            Assert.Contains("ALERT WARNING", screen.Run("tap NEXT"));
        }
    }
}
