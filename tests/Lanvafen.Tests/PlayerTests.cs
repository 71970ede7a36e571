/*
 * Starts the program through Player.Start with a data folder and a writer for its output, checks
 * the files written during start and the screen that show prints, then stops it. Post sends
 * form-encoded API calls for JobSession and fails the test on any nonzero code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json.Nodes;
using Xunit;

namespace Lanvafen.Tests
{
    // The program started in-process as the Player starts it, then looked at through its "show" command.
    public class PlayerTests
    {
        /// <summary>
        /// The GUID in "N" form makes each test's folder name unique.
        /// </summary>
        static string NewFolder()
        {
            return Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// Clearing the buffer first makes the return value only this command's output.
        /// </summary>
        static string Show(Player player, StringWriter output, string path)
        {
            output.GetStringBuilder().Clear();
            player.Execute("show " + path);
            return output.ToString();
        }

        [Fact]
        public void FirstStartSyncsTheWebConfigAndShowsTheSignInScreen()
        {
            string data = NewFolder();
            StringWriter output = new StringWriter();
            // Only a data folder is passed; the config files must already be written when Start
            // returns.
            Player player = Player.Start(new[] { "--data", data }, output);
            try
            {
                foreach (string stored in new[] { "webconfig", "categoryconfig", "citys" })
                    Assert.True(File.Exists(Path.Combine(data, "persistent", stored + ".json")), stored);
                string screen = Show(player, output, "UIRoot/UIForward");
                Assert.Contains("BgView(Clone)", screen);
                Assert.Contains("HomeLoginView(Clone)", screen);
                Assert.Contains("Account []", screen);
                Assert.DoesNotContain("PurePersonalView", screen);
                Assert.False(player.Execute("quit"));
            }
            finally
            {
                // finally stops the Player and deletes its folder even when an assertion fails.
                player.Stop();
                Directory.Delete(data, true);
            }
        }

        [Fact]
        public void StoredSignInOpensThePersonalCentre()
        {
            using (JobSession s = new JobSession())
            {
                // An account made through the API, its sign-in stored where the app keeps it.
                string screen = s.SignIn().Start().Do("show UIRoot/UIForward");
                Assert.Contains("PurePersonalView(Clone)", screen);
                Assert.DoesNotContain("HomeLoginView", screen);
                // The stored token was taken: the user's details came back and were stored.
                Assert.Contains("Ann", File.ReadAllText(Path.Combine(s.Data, "persistent", "user.json")));
            }
        }

        /// <summary>
        /// Fields are name, value pairs; the call blocks on the response, and the answer's data
        /// member is returned once its code is checked.
        /// </summary>
        internal static JsonNode Post(HttpClient http, string url, params string[] fields)
        {
            List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < fields.Length; i += 2)
                form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            JsonNode answer = JsonNode.Parse(http.PostAsync(url, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result);
            // Any nonzero code fails the test here, so Account in JobSession stops at a refused
            // registration.
            Assert.Equal(0, (int)answer["code"]);
            return answer["data"];
        }
    }
}
