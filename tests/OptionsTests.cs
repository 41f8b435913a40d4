/*
 * Drives the options scene and the in-game camera through Game commands, then reads the results
 * back from the screen text that Play.Line searches. The camera test starts a quest and uses timed
 * key holds to move, zoom and turn the rig, then ends the turn. The audio test deletes the stored
 * player preferences first, so the sliders start from their defaults. It then starts the options
 * scene and a quest again to show that the saved volumes are loaded and applied.
 */
using System.IO;
using com.ixvoto.common.types;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class OptionsTests
    {
        [Fact]
        public void TheKeysMoveZoomAndTurnTheCameraWithinTheBoardAndItFollowsTheHeroWhoseTurnStarts()
        {
            var game = Play.Started();
            Transform rig = Play.Piece("cameraRig").transform;
            Transform camera = Camera.main.transform;
            Assert.Equal("camera 12,6,4", game.Line("camera"));

            game.Run("key W 1");
            Assert.Equal(9f, rig.position.z, 1);
            // The distance is measured before the E hold, so the test only needs zooming to make
            // it larger, not to reach a fixed value.
            float distance = Vector3.Distance(rig.position, camera.position);
            game.Run("key E 1");
            Assert.True(Vector3.Distance(rig.position, camera.position) > distance);
            // A 30-unit hold of D ends at x = 26 instead of running on. This is how the test
            // checks that the rig stays within the board.
            game.Run("key D 30");
            Assert.Equal(26f, rig.position.x, 2);
            Quaternion facing = rig.rotation;
            game.Run("key Z 0.1");
            Assert.NotEqual(facing, rig.rotation);

            // Ending the turn should centre the rig on the hero whose turn starts, within 0.01 of
            // (13, 0, 8).
            game.Run("click endTurnButton", "wait 4");
            Assert.True(Vector3.Distance(new Vector3(13, 0, 8), rig.position) < 0.01f);
        }

        [Fact]
        public void TheAudioSlidersSetAndSaveTheVolumesAndTheVersionIsShown()
        {
            // Deleting the preferences file makes the slider values asserted later come only from
            // this test's own settings.
            File.Delete(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"));
            var options = Game.StartOptions();
            options.Run("wait 1", "slider musicVolumeSlider 0.3", "slider effectsVolumeSlider 0.5", "wait 1");
            Assert.Equal("audio backgroundMusic: volume 0.3", options.Line("audio backgroundMusic"));
            Assert.Equal("text versionText: 1.0.0", options.Line("text versionText"));

            // A second start of the options scene must show the saved 0.3 and 0.5 on the sliders.
            options = Game.StartOptions();
            options.Run("wait 1");
            Assert.Equal("slider musicVolumeSlider: 0.3", options.Line("slider musicVolumeSlider"));
            Assert.Equal("slider effectsVolumeSlider: 0.5", options.Line("slider effectsVolumeSlider"));

            var game = Play.Started();
            Assert.Equal("audio backgroundMusic: volume 0.3", game.Line("audio backgroundMusic"));
            CombatTests.Reveal("Goblin", new Vector3(11, 0, 8));
            game.Run("click attackButton", "click Goblin", "wait 1", "click attackDisplay.rollButton");
            // The effects slider's 0.5 appears as the volume of the last played sound, while the
            // source volume itself stays at 1.
            Assert.Equal("audio soundEffects: volume 1, last played at 0.5", game.Line("audio soundEffects"));
        }
    }
}
