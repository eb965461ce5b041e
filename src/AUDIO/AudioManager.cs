/*
 * Loads every game sound clip from Resources once in Start and exposes the clips through static
 * fields and static play methods, so other code can trigger a sound without a reference to this
 * component. All playback goes through the one AudioSource on the same GameObject, and its pitch
 * is set before each PlayOneShotSoundManaged call. The saved volume is read from PlayerPrefs on
 * startup and passed to SetVolume, which sets SoundManager.SoundVolume and saves the value again.
 * The static play methods rely on Start having run first, because audio and the clips stay null
 * until then.
 */
using UnityEngine;

namespace AUDIO
{
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// Shared by every static play method and assigned in Start from this GameObject's
        /// AudioSource, so the instance whose Start runs last is the one whose source is used.
        /// </summary>
        public static AudioSource audio;

        public static AudioClip UITap;
        public static AudioClip UITapCancel;
        public static AudioClip UIMoveMenuOut;

        public static AudioClip pickUpPiece;
        public static AudioClip pickUpPiece2;
        public static int pickUpPieceIndex;
        public static AudioClip putDownPiece;
        public static AudioClip movePiece;
        public static AudioClip movePieceTake;
        public static AudioClip movePieceCheck;
        public static AudioClip computerMove;
        public static AudioClip computerMoveTake;
        public static AudioClip computerMoveCheck;
        public static AudioClip surrender;

        public static AudioClip loss;
        public static AudioClip win;

        public static AudioClip undo;

        public static AudioClip notification;

        // Use this for initialization
        void Start()
        {
            pickUpPieceIndex = 0;

            audio = GetComponent<AudioSource>();

            // Victory Music
            win = Resources.Load("Sounds/playerWin") as AudioClip;
            loss = Resources.Load("Sounds/computerWin") as AudioClip;
            surrender = Resources.Load("Sounds/lossSolo") as AudioClip;

            // UI Sounds
            UITap = Resources.Load("Sounds/clackHard") as AudioClip;
            // UITap and UITapCancel load the same asset, so the two sounds are identical.
            // Resources.Load returns null for a missing path, and the as-cast gives null for an
            // asset that is not a clip.
            UITapCancel = Resources.Load("Sounds/clackHard") as AudioClip;
            UIMoveMenuOut = Resources.Load("Sounds/clickclack") as AudioClip;

            // The pick-up and put-down clips all come from the same asset, so picking up a piece
            // differs only by the random pitch that PlayPickUpPieceSound applies.
            pickUpPiece = Resources.Load("Sounds/pencilTap") as AudioClip;
            pickUpPiece2 = Resources.Load("Sounds/pencilTap") as AudioClip;
            putDownPiece = Resources.Load("Sounds/pencilTap") as AudioClip;
            movePiece = Resources.Load("Sounds/playerMove") as AudioClip;
            movePieceTake = Resources.Load("Sounds/playerTake") as AudioClip;
            movePieceCheck = Resources.Load("Sounds/playerCheck") as AudioClip;

            computerMove = Resources.Load("Sounds/computerMove") as AudioClip;
            computerMoveTake = Resources.Load("Sounds/computerTake") as AudioClip;
            computerMoveCheck = Resources.Load("Sounds/computerCheck") as AudioClip;

            undo = Resources.Load("Sounds/undo") as AudioClip;
            notification = Resources.Load("Sounds/notification") as AudioClip;

            // Volume
            float vol = PlayerPrefs.GetFloat("volume", 0.8f);
            // When no volume has been saved yet the default is 0.8. Because the value goes through
            // SetVolume, it is written back to PlayerPrefs on every start.
            SetVolume(vol);
        }

        // UI
        public static void PlayUITapSound()
        {
            // Every play method sets pitch first because the source is shared, and
            // PlayPickUpPieceSound or PlaySound may have left a different pitch on it.
            audio.pitch = 1;
            audio.PlayOneShotSoundManaged(UITap);
        }

        public static void PlayUITapCancelSound()
        {
            audio.pitch = 1;
            audio.PlayOneShotSoundManaged(UITapCancel);
        }

        public static void PlayUIMoveMenuOutSound()
        {
            audio.pitch = 1;
            audio.PlayOneShotSoundManaged(UIMoveMenuOut);
        }

        public static void PlayPickUpPieceSound()
        {
            // Random.Range with float bounds returns a value from 0.9 to 1.3 inclusive, so
            // repeated pick-ups sound slightly different.
            audio.pitch = Random.Range(0.9f, 1.3f);
            audio.PlayOneShotSoundManaged(pickUpPiece);
        }

        public static void PlayPutDownPieceSound()
        {
            audio.pitch = 1;
            audio.PlayOneShotSoundManaged(putDownPiece);
        }

        public static void PlayMovePieceSound()
        {
            audio.pitch = 1;
            audio.PlayOneShotSoundManaged(movePiece);
        }

        public static void PlayMovePieceTakeSound()
        {
            audio.pitch = 1;
            audio.PlayOneShotSoundManaged(movePieceTake);
        }

        public static void PlayMovePieceCheckSound()
        {
            audio.pitch = 1;
            audio.PlayOneShotSoundManaged(movePieceCheck);
        }

        public static void PlayComputerMoveSound()
        {
            audio.pitch = 1;
            audio.PlayOneShotSoundManaged(computerMove);
        }

        public static void PlayComputerMoveTakeSound()
        {
            audio.pitch = 1;
            audio.PlayOneShotSoundManaged(computerMoveTake);
        }

        public static void PlayComputerMoveCheckSound()
        {
            audio.pitch = 1;
            audio.PlayOneShotSoundManaged(computerMoveCheck);
        }

        // Victory
        public static void PlayWinSound()
        {
            audio.pitch = 1;
            audio.PlayOneShotSoundManaged(win);
        }

        public static void PlayLossSound()
        {
            audio.pitch = 1;
            audio.PlayOneShotSoundManaged(loss);
        }

        public static void PlaySurrenderSound()
        {
            audio.pitch = 1;
            audio.PlayOneShotSoundManaged(surrender);
        }

        public static void PlayUndoSound()
        {
            audio.pitch = 1;
            audio.PlayOneShotSoundManaged(undo);
        }

        public static void PlayNotificatonSound()
        {
            audio.pitch = 1;
            audio.PlayOneShotSoundManaged(notification);
        }

        /// <summary>
        /// Plays any clip at a pitch the caller chooses. That pitch stays on the shared source
        /// until the next play call sets its own.
        /// </summary>
        public static void PlaySound(AudioClip s, float pitch = 1)
        {
            audio.pitch = pitch;
            audio.PlayOneShotSoundManaged(s);
        }

        /// <summary>
        /// Sets the level globally through SoundManager.SoundVolume. It saves under the same
        /// "volume" key that Start reads and calls PlayerPrefs.Save right away. The value is not
        /// range-checked here.
        /// </summary>
        public static void SetVolume(float volume)
        {
            SoundManager.SoundVolume = volume;

            // Save
            PlayerPrefs.SetFloat("volume", volume);
            PlayerPrefs.Save();
        }
    }
}
