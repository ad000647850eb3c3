using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Avatar_Rumble_2
{
    /*
     * This "Singleton" class takes care of cartoony sound effects as well as controls the 
     * background music (including music transitions).
     * 
     * This is a singleton class.  Singleton classes (also known as Utility Classes) are a good idea when (1) you only
     * want to have one instance of a class and (2) that class has features/methods that independent of "state"... i.e.
     * it has generic commands that don't directly care about any properties of the class, but rather take "outside"
     * info (e.g. "Play a crash sound" doesn't care if it's a type of Car object crashing or the wall or whatever... it
     * just plays a crash sound effect as requested)... and (3) it's convenient to just have one instance of the class
     * that's globally available.
     * 	[NOTE: Roughly speaking, I think you should use a singleton if the programmer might (for whatever reason)
     *	 		accidentally forget to use <class_name>.<static_property> when accessing a static value. If that could
     *	 		happen and that value needs to be static, use a singleton rather than creating s static member in
     *	 		an otherwise "normal" class.  Games in particular do this a lot with utility functions for drawing,
     *	 		accessing content, or in our case, playing sound. ]
     */
    public class MIRIZOAudioEngine
    {
        /// <summary>
        /// Fixed number of SFX slots. PlaySound drops a request when every slot is busy.
        /// </summary>
        const int MAX_SIMULTANEOUS_SFX = 30;
        static MIRIZOAudioEngine instance;

        private AudioEngine engine;
        private SoundBank soundBank;
        private WaveBank waveBank;

        //These are cues (tracks) that are retrieved from the sound bank and played (or not)
        //according to the SFX/music request. Only one music track can be playing at a time, the
        //others (scratch cues) are either playing or not and get temporarily assigned to various
        //SFX (sound effects) as they are requested.
        private Cue currentMusic;
        private List<Cue> sfxBank = new List<Cue>();
        /// <summary>
        /// The first call builds the instance, loads the audio files and reads Game1's volume
        /// settings.
        /// </summary>
        public static MIRIZOAudioEngine GetInstance()
        {
            if (instance == null)
                instance = new MIRIZOAudioEngine();

            return instance;
        }



        //OTHER MEMBERS
        private float pitch = 0;

        //Singleton classes must have their constructors non-"public" (or hidden).
        //This prevents other/new instances of the class to be easily constructed
        //(and there is no reason to as we will only ever use one instance)
        private MIRIZOAudioEngine()
        {
            customLoadContent();
        }// end of constructor



        public string CurrentMusic {
            get {
                // Returns an empty string if no music cue exists.
                if (currentMusic == null) return "";
                else return currentMusic.Name;
            }
        }



        private void customLoadContent()
        {
            // Start the audio engine
            engine = new AudioEngine("Content\\Audio\\RumbleII.xgs");
            soundBank = new SoundBank(engine, "Content\\Audio\\Sound Bank.xsb");
            waveBank = new WaveBank(engine, "Content\\Audio\\Wave Bank.xwb");

           engine.Update();

           //Initialize the music
           currentMusic = soundBank.GetCue("Music_Silence");
            // Holding a stopped silence cue keeps currentMusic non-null, so PlayMusic and
            // CurrentMusic can read its Name.
            currentMusic.Stop(AudioStopOptions.Immediate);


           //Initialize the sound effects
            for (int i = 0; i < MAX_SIMULTANEOUS_SFX; i++)
                sfxBank.Add( soundBank.GetCue("dummySound") );


            //Set the volumes for SFX
           SetMusicVolume(Game1.VOLUME_MUSIC * 0.1f);
           // Game1 volumes are scaled by 0.1, so 7 becomes 0.7. Results outside 0..1 are clamped.
           SetSFXVolume(Game1.VOLUME_SFX * 0.1f);
        }// end of customLoadContent()



        public void Update(GameTime gameTime)
        {
            engine.Update();

            pitch = MathHelper.Clamp(pitch, 0.25f, 2f);

            //Check the sound effects to see if any of them have stopped. If so do nothing. (Do NOT dispose
            // of the cue, we'll be reusing it later!)
            foreach (Cue cue in sfxBank)
            {
                if (cue == null || cue.IsPlaying == false)
                {
                }
            }// end of loop through sfx

        }// end of Update()



        /// <summary>
        /// Only counts cues in the limited slots. Sounds from PlaySoundWithoutEffects are not
        /// included.
        /// </summary>
        public int HowManyActive(String soundName)
        {
            //current number found of the sound...
            int count = 0;

            for (int i = 0; i < MAX_SIMULTANEOUS_SFX; i++)
            {
                // A cue counts only while it is still playing. For example, the triple guppy
                // warning gives 3 until the cues end.
                if (sfxBank[i].Name == soundName && sfxBank[i].IsPlaying == true) count++;
            }// end of loop through sfx

            return count;
        }// end of HowManyActive()



        /**
         * Plays (or restarts) the given music track.  If it is the same track as the one currently playing,
         * picks up from where that track left off.
         */
        public void PlayMusic(String trackName)
        {
            // Null or empty names map to the silence track.
            if (trackName == null || trackName == "") trackName = "Music_Silence";
            
            // Requesting the track already held does not restart it.
            if (trackName != currentMusic.Name)
            {
                currentMusic = soundBank.GetCue(trackName);
                currentMusic.Play();
            }
        }



        /**
         * Plays the named sound effect... if there's more than the number of allowed simultaneous SFX
         * requested at once, nah, nevermind.
         */
        public bool PlaySound(String soundName)
        {
            //search through the tracks. If there's a free one available then
            //retrieve the sound and start the track.
            for (int i = 0; i < MAX_SIMULTANEOUS_SFX; i++)
            {
                // The first slot not playing gets a fresh cue from the sound bank. A finished cue
                // is replaced, not replayed.
                if (sfxBank[i].IsPlaying == false)
                {
                    sfxBank[i] = soundBank.GetCue(soundName);
                    sfxBank[i].Play();
                    // True means the sound started. False means all slots were busy and the
                    // request was dropped.
                    return true;
                }
            }// end of loop through sfx

            //No free places to play the sound, but that's ok.
            return false;
        }// end of PlaySound()


        
        /**
         * Plays the named sound effect directly, without using the limited SFX tracks.
         */
        public void PlaySoundWithoutEffects(String soundName)
        {
            // Not stored in sfxBank, so it ignores the slot limit and HowManyActive never sees it.
            Cue sound = soundBank.GetCue(soundName);
            sound.Play();
        }// end of PlaySoundWithoutEffects()



        /**
         * Pitch is applied (at present) in SFX only.
         */
        public void SetPitch(float pitch)
        {
            // Pitch is limited to 0.25..2.
            pitch = MathHelper.Clamp(pitch, 0.25f, 2f);

            this.pitch = pitch;
        }



        public void SetMusicVolume(float volume)
        {
            // Volume is limited to 0..1.
            volume = MathHelper.Clamp(volume, 0f, 1f);
            engine.GetCategory("Music").SetVolume(volume);
        }



        /**
         * Note: the SFX category is called "Default" for reasons unknown to this programmer...
         */
        public void SetSFXVolume(float volume)
        {
            volume = MathHelper.Clamp(volume, 0f, 1f);
            engine.GetCategory("Default").SetVolume(volume);
        }

    }// end of MIRIZOAudioEngine
}
