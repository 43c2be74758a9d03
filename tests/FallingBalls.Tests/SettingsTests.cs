/*
 * Checks that the game writes its settings to SETTINGS_FILE in isolated storage when it exits and
 * reads them back when a new game starts. It covers the byte layout and how short or unusual files
 * are read. Each test seeds or deletes the file, starts a fresh game through OnGame.Start, and
 * takes the model from its private field.
 */
using System.IO;
using System.IO.IsolatedStorage;
using Xunit;

namespace FallingBalls.Tests
{
    public class SettingsTests
    {
        static Model startWith(byte[] settings, out FallingBalls game) {
            IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            if (settings == null) {
                // With no file, the game starts from its defaults.
                store.DeleteFile("SETTINGS_FILE");
            } else {
                using (Stream file = store.OpenFile("SETTINGS_FILE", FileMode.Create)) {
                    file.Write(settings, 0, settings.Length);
                }
            }
            game = OnGame.Start();
            return OnGame.Field<Model>(game, "model");
        }

        static byte[] written() {
            using (Stream file = IsolatedStorageFile.GetUserStoreForApplication().OpenFile("SETTINGS_FILE", FileMode.Open)) {
                // 32 bytes is more than the 14-byte layout, so one Read takes the whole file, and
                // the slice keeps only what was read.
                byte[] bytes = new byte[32];
                return bytes[..file.Read(bytes, 0, bytes.Length)];
            }
        }

        [Fact]
        public void OnExitTheSettingsAreWrittenInTheFileLayoutAndAtStartReadBack() {
            OnGame.Run(shared => {
                Model model = startWith(null, out FallingBalls game);
                Assert.Equal(new object[] { 0, 0, 0, false, Skill.EASY },
                    new object[] { model.HighScoreEasy, model.HighScoreMedium, model.HighScoreHard, model.Mute, model.Difficulty });
                model.HighScoreEasy = 5;
                model.HighScoreMedium = 300;
                model.HighScoreHard = 7;
                model.Mute = true;
                model.Difficulty = Skill.HARD;
                // Exit and then Run let the game's loop end, and the file below shows it was
                // written on the way out.
                game.Exit();
                game.Run();
                byte[] settings = written();
                // Three four-byte little-endian high scores (300 = 44 + 1 × 256), then a mute byte
                // of 1 for true and a difficulty byte of 2 for HARD.
                Assert.Equal(new byte[] { 5, 0, 0, 0, 44, 1, 0, 0, 7, 0, 0, 0, 1, 2 }, settings);
                model = startWith(settings, out game);
                Assert.Equal(new object[] { 5, 300, 7, true, Skill.HARD },
                    new object[] { model.HighScoreEasy, model.HighScoreMedium, model.HighScoreHard, model.Mute, model.Difficulty });
            });
        }

        [Fact]
        public void AShortFileKeepsTheDefaultsItLacksAndAnUnknownDifficultyIsEasy() {
            OnGame.Run(shared => {
                // Only the three scores are present, so mute and difficulty keep their defaults.
                Model model = startWith(new byte[] { 9, 0, 0, 0, 8, 0, 0, 0, 7, 0, 0, 0 }, out FallingBalls game);
                Assert.Equal(new object[] { 9, 8, 7, false, Skill.EASY },
                    new object[] { model.HighScoreEasy, model.HighScoreMedium, model.HighScoreHard, model.Mute, model.Difficulty });
                game.Exit();
                game.Run();
                // The file is written back in full, 14 bytes, even though only 12 were read.
                Assert.Equal(14, written().Length);
                // A difficulty byte of 9 matches no difficulty and gives EASY, while the mute byte
                // of 1 still reads as true.
                model = startWith(new byte[] { 9, 0, 0, 0, 8, 0, 0, 0, 7, 0, 0, 0, 1, 9 }, out game);
                Assert.Equal(new object[] { true, Skill.EASY }, new object[] { model.Mute, model.Difficulty });
            });
        }
    }
}
