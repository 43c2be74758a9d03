using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input.Touch;
using System.IO.IsolatedStorage;
using System.IO;
using ElreLix;


namespace FallingBalls
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class FallingBalls : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        
        public ElreLix.StateManager Manager { get; set; }

        Model model;

        string SETTINGS_FILE = "SETTINGS_FILE";

        public FallingBalls()
            : base() {
            graphics = new GraphicsDeviceManager(this);
            graphics.IsFullScreen = true;

            Content.RootDirectory = "Content";

            // Fixed 30 updates a second; movement in the model is per frame, so stickman speed
            // depends on this rate.
            TargetElapsedTime = TimeSpan.FromSeconds(1 / 30.0);
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            model = new Model(graphics.GraphicsDevice.Viewport.Bounds);
            // Settings must load after the model exists and before any state reads the difficulty
            // or mute setting.
            loadSettings();

            base.Initialize();

            // Shows the splash straight away while content loads, by drawing and presenting one
            // frame by hand.
            Texture2D splash = Content.Load<Texture2D>("splash");
            spriteBatch = new SpriteBatch(GraphicsDevice);
            spriteBatch.Begin();
            spriteBatch.Draw(splash, new Vector2(0, 0), Color.White);
            spriteBatch.End();
            GraphicsDevice.Present();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            Manager = new ElreLix.StateManager(new States.SplashState(this, model));
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Allows the game to exit
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                this.Exit();

            Manager.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.White);
            Manager.Draw(gameTime, spriteBatch);
            base.Draw(gameTime);
        }

        /// <summary>
        /// Settings file layout: three 4-byte high scores (easy, medium, hard), one mute byte (1
        /// for muted), then one difficulty byte: 0 easy, 1 medium, 2 hard. FileMode.Create
        /// overwrites the old file.
        /// </summary>
        protected override void OnExiting(Object sender, EventArgs args) {
            IsolatedStorageFile storageFile = IsolatedStorageFile.GetUserStoreForApplication();
            IsolatedStorageFileStream storageFileStream = storageFile.OpenFile(SETTINGS_FILE, FileMode.Create);
            if (storageFileStream != null) {
                storageFileStream.Write(BitConverter.GetBytes(model.HighScoreEasy), 0, 4);
                storageFileStream.Write(BitConverter.GetBytes(model.HighScoreMedium), 0, 4);
                storageFileStream.Write(BitConverter.GetBytes(model.HighScoreHard), 0, 4);
                if (model.Mute) {
                    storageFileStream.WriteByte(1);
                } else {
                    storageFileStream.WriteByte(0);
                }
                switch (model.Difficulty) {
                    case Skill.EASY:
                        storageFileStream.WriteByte(0);
                        break;
                    case Skill.MEDIUM:
                        storageFileStream.WriteByte(1);
                        break;
                    case Skill.HARD:
                        storageFileStream.WriteByte(2);
                        break;
                    default:
                        storageFileStream.WriteByte(0);
                        break;
                }
                storageFileStream.Close();
            }

            base.OnExiting(sender, args);
        }

        private void loadSettings() {
            IsolatedStorageFile storageFile = IsolatedStorageFile.GetUserStoreForApplication();
            if (storageFile.FileExists(SETTINGS_FILE)) {
                IsolatedStorageFileStream storageFileStream = null;
                try {
                    storageFileStream = storageFile.OpenFile(SETTINGS_FILE, FileMode.Open);
                } catch (IsolatedStorageException) {
                    ;
                }
                if (storageFileStream != null) {
                    // Reads back in the same order as OnExiting writes. A short file keeps the
                    // defaults for every field it is missing.
                    byte[] buffer = new byte[4];
                    int readByteCount = storageFileStream.Read(buffer, 0, 4);
                    if (readByteCount > 0) {
                        model.HighScoreEasy = BitConverter.ToInt32(buffer, 0);
                    }
                    readByteCount = storageFileStream.Read(buffer, 0, 4);
                    if (readByteCount > 0) {
                        model.HighScoreMedium = BitConverter.ToInt32(buffer, 0);
                    }
                    readByteCount = storageFileStream.Read(buffer, 0, 4);
                    if (readByteCount > 0) {
                        model.HighScoreHard = BitConverter.ToInt32(buffer, 0);
                    }
                    // Mute and difficulty are read together as the last two bytes.
                    readByteCount = storageFileStream.Read(buffer, 0, 2);
                    if (readByteCount > 0) {
                        model.Mute = (buffer[0] == 1);
                        switch (buffer[1]) {
                            case 0:
                                model.Difficulty = Skill.EASY;
                                break;
                            case 1:
                                model.Difficulty = Skill.MEDIUM;
                                break;
                            case 2:
                                model.Difficulty = Skill.HARD;
                                break;
                            // Unknown difficulty bytes fall back to easy, the same default the
                            // writer uses.
                            default:
                                model.Difficulty = Skill.EASY;
                                break;
                        }
                    }
                    storageFileStream.Close();
                }
            }
        }
    }
}
