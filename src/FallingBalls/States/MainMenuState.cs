/*
 * Main menu screen that builds the play, difficulty, sound and purchase buttons and reads the
 * trial license once. It mirrors the model's difficulty and mute settings in the buttons' frames.
 * Each Update polls the touch panel, and a released touch over a button changes the shared model,
 * refreshes the frames and plays a click unless muted. Tapping play hands the same model to a new
 * GameState, and Draw shows the purchase button only in trial mode.
 */
using ElreLix;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace FallingBalls.States
{
    class MainMenuState : State
    {
        private Button playButton;
        private Button easyButton;
        private Button mediumButton;
        private Button hardButton;
        private Button muteButton;
        private Button buyFullButton;

        /// <summary>
        /// Shared with the GameState started from this menu, so difficulty and mute choices carry
        /// into play.
        /// </summary>
        private Model model;

        private SoundEffect select;

        public LicenseInformation licenseInfo = new LicenseInformation();
        public MarketplaceDetailTask detailTask = new MarketplaceDetailTask();
        private bool isTrialMode;

        public MainMenuState(Game game, Model model)
            : base(game)
        {
            this.model = model;

            Texture2D playTexture = game.Content.Load<Texture2D>("playBtn");
            playButton = new Button(playTexture);
            playButton.AddFrame(playTexture.Bounds);

            playButton.Position = new Vector2(game.GraphicsDevice.Viewport.Width / 2, game.GraphicsDevice.Viewport.Height / 2);

            Texture2D easyTexture = game.Content.Load<Texture2D>("easyBtn");
            easyButton = new Button(easyTexture);
            // The frame width passed is half the texture width, and setButtonState shows frame 1
            // for the chosen level and frame 0 otherwise.
            easyButton.AddFrames(easyTexture.Width / 2, easyTexture.Height, 1, 2);
            // Width / 4 is half of that frame width, so the hit box centred on Position starts 40
            // pixels from the left; a 200-wide texture gives X 90 and a box from 40 to 139.
            easyButton.Position = new Vector2(40 + easyTexture.Bounds.Width / 4, 100);

            Texture2D mediumTexture = game.Content.Load<Texture2D>("mediumBtn");
            mediumButton = new Button(mediumTexture);
            mediumButton.AddFrames(mediumTexture.Width / 2, mediumTexture.Height, 1, 2);
            mediumButton.Position = new Vector2(40 + mediumTexture.Bounds.Width / 4, 190);

            Texture2D hardTexture = game.Content.Load<Texture2D>("hardBtn");
            hardButton = new Button(hardTexture);
            hardButton.AddFrames(hardTexture.Width / 2, hardTexture.Height, 1, 2);
            hardButton.Position = new Vector2(40 + hardTexture.Bounds.Width / 4, 280);

            Texture2D muteTexture = game.Content.Load<Texture2D>("soundBtn");
            muteButton = new Button(muteTexture);
            muteButton.AddFrames(muteTexture.Width / 2, muteTexture.Height, 1, 2);
            // Mirrors the difficulty buttons on the right, so the hit box's right edge sits 20
            // pixels inside the viewport.
            muteButton.Position = new Vector2(game.GraphicsDevice.Viewport.Width - 20 - muteTexture.Bounds.Width / 4, 100);

            Texture2D buyFullTexture = game.Content.Load<Texture2D>("buyFullBtn");
            buyFullButton = new Button(buyFullTexture);
            buyFullButton.AddFrames(buyFullTexture.Width, buyFullTexture.Height, 1, 2);
            // This frame width is the full texture width, so Width / 2 is the half-frame offset
            // that puts the left edge at 40.
            buyFullButton.Position = new Vector2(40 + buyFullTexture.Bounds.Width / 2, 400);

            select = game.Content.Load<SoundEffect>("select");

            // Disabling user idle detection keeps the phone from locking its screen while the menu
            // waits without input.
            PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;

            // Read only here, so a purchase made from this menu is not reflected until a new
            // MainMenuState is built.
            isTrialMode = licenseInfo.IsTrial();

            setButtonState();
        }

        private void setButtonState()
        {
            // Trial users are limited to EASY, and handleInput also checks isTrialMode for these
            // two buttons.
            mediumButton.Enabled = !isTrialMode;
            hardButton.Enabled = !isTrialMode;

            // Exactly one difficulty button is set to frame 1, the one matching model.Difficulty.
            switch (model.Difficulty)
            {
                case Skill.EASY:
                    easyButton.FrameNum = 1;
                    mediumButton.FrameNum = 0;
                    hardButton.FrameNum = 0;
                    break;
                case Skill.MEDIUM:
                    easyButton.FrameNum = 0;
                    mediumButton.FrameNum = 1;
                    hardButton.FrameNum = 0;
                    break;
                case Skill.HARD:
                    easyButton.FrameNum = 0;
                    mediumButton.FrameNum = 0;
                    hardButton.FrameNum = 1;
                    break;
            }
            if (model.Mute)
            {
                muteButton.FrameNum = 1;
            }
            else
            {
                muteButton.FrameNum = 0;
            }
        }

        public override void Update(GameTime gameTime)
        {
            handleInput();
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();

            playButton.Draw(spriteBatch);
            easyButton.Draw(spriteBatch);
            mediumButton.Draw(spriteBatch);
            hardButton.Draw(spriteBatch);
            muteButton.Draw(spriteBatch);

            // The purchase button is drawn only in trial mode, matching the isTrialMode guard on
            // its hit test.
            if (isTrialMode)
            {
                buyFullButton.Draw(spriteBatch);
            }

            spriteBatch.End();

            base.Draw(gameTime, spriteBatch);
        }

        private void handleInput()
        {
            TouchCollection collection = TouchPanel.GetState();
            foreach (TouchLocation loc in collection)
            {
                // Only Released touches count, so a tap acts once when the finger lifts rather
                // than on every frame it is held.
                if (loc.State == TouchLocationState.Released)
                {
                    // The else-if chain lets each release trigger at most one button, checked in
                    // this order.
                    if (playButton.hitTest(loc.Position))
                    {
                        Manager.ChangeState(new GameState(game, model));
                        playSelect();
                    }
                    else if (easyButton.hitTest(loc.Position))
                    {
                        model.Difficulty = Skill.EASY;
                        setButtonState();
                        playSelect();
                    }
                    else if (!isTrialMode && mediumButton.hitTest(loc.Position))
                    {
                        model.Difficulty = Skill.MEDIUM;
                        setButtonState();
                        playSelect();
                    }
                    else if (!isTrialMode && hardButton.hitTest(loc.Position))
                    {
                        model.Difficulty = Skill.HARD;
                        setButtonState();
                        playSelect();
                    }
                    else if (muteButton.hitTest(loc.Position))
                    {
                        model.Mute = !model.Mute;
                        setButtonState();
                        // playSelect runs after the toggle, so muting stays silent and unmuting
                        // clicks.
                        playSelect();
                    }
                    else if (isTrialMode && buyFullButton.hitTest(loc.Position))
                    {
                        detailTask.Show();
                        playSelect();
                    }
                }

            }
        }

        private void playSelect()
        {
            if (!model.Mute) select.Play();
        }
    }
}
