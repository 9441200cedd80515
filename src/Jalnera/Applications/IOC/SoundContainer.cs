using System.Collections.Generic;
using UnityEngine;
using Jalnera.Framework;
using Jalnera.AppointerIOC.IOC;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Cores.Commands;
using System;
using Jalnera.Framework.ObjectPool;

namespace Jalnera.Applications.IOC
{
    public class SoundContainer : ContainerIOC
    {      
        public override void Start()
        {
            base.Start();
            Register<SoundNotice, INotice>("SoundNotice", Pooling<SoundNotice>.Instance);
            Register<SoundNotice, ISoundNotice>("SoundNotice", Pooling<SoundNotice>.Instance);



        }


        public override void Finish()
        {
            base.Finish();
            SetAppoint<INotice>(this, StopCurrentBGM);
            SetAppoint<ISoundNotice>(this, PlayAudio);
            SetAppoint<ISoundNotice>(this, ActiveAudioList);
            SetAppoint<ISoundNotice>(this, DeactiveAudioList);
            SetAppoint<ISoundNotice>(this, StopBGM);
            SetAppoint<ISoundNotice>(this, StopAudio);


        }


        /// <summary>
        /// The only sender here that reads no parameters: it resolves the notice as INotice and
        /// casts it straight to I.
        /// </summary>
        [CommandSender(CoreConsts.CONTROLLER_CORE, CoreConsts.COMMAND_SOUND, SoundCommand.SUB_STOP_CURRENT_BGM, 4, "", false)]
        private void StopCurrentBGM<I>(ref I target)
        {
            target = (I)Resolve<INotice>("SoundNotice");
        }

        [CommandSender(CoreConsts.CONTROLLER_CORE, CoreConsts.COMMAND_SOUND, SoundCommand.SUB_PLAY_SOUND, 4, "SoundNotice", true)]
        public void PlayAudio<I>(ref I target)
        {
            // Values are read in the order sound name, BGM flag, callback, volume, interval and
            // loop flag, all under the "PlayAudio" key, and only then released.
            ISoundNotice sender = IOCExtensions.Resolve<ISoundNotice>("SoundNotice");
            sender.SoundName = MethodParmsExtensions.GetVar<string>("PlayAudio");
            sender.IsBGM = MethodParmsExtensions.GetVar<bool>("PlayAudio");
            sender.Callback = MethodParmsExtensions.GetVar<Action>("PlayAudio");
            sender.Volume = MethodParmsExtensions.GetVar<float>("PlayAudio");
            sender.Interval = MethodParmsExtensions.GetVar<float>("PlayAudio");
            bool isLoop = MethodParmsExtensions.GetVar<bool>("PlayAudio");
            MethodParmsExtensions.ReleaseVars("PlayAudio");
            // Background music always loops whatever loop flag was passed; other sounds take the
            // passed flag.
            if(sender.IsBGM)
            {
                sender.IsLoop = true;
            }
            else
            {
                sender.IsLoop = isLoop;
            }

            target = (I)sender;
        }


        [CommandSender(CoreConsts.CONTROLLER_CORE, CoreConsts.COMMAND_SOUND, SoundCommand.SUB_SET_SOUND_LIST, 4, "SoundNotice", true)]
        private void ActiveAudioList<I>(ref I target)
        {
            ISoundNotice sender = IOCExtensions.Resolve<ISoundNotice>("SoundNotice");
            // Both list senders fill only AudioClips; activation and removal are told apart by the
            // sub-command in their attributes.
            sender.AudioClips = MethodParmsExtensions.GetVar<List<AudioClip>>("ActiveAudioList");
            MethodParmsExtensions.ReleaseVars("ActiveAudioList");
            target = (I)sender;

        }

        [CommandSender(CoreConsts.CONTROLLER_CORE, CoreConsts.COMMAND_SOUND, SoundCommand.SUB_REMOVE_SOUND_LIST, 4, "SoundNotice", true)]
        private void DeactiveAudioList<I>(ref I target)
        {
            ISoundNotice sender = IOCExtensions.Resolve<ISoundNotice>("SoundNotice");
            sender.AudioClips = MethodParmsExtensions.GetVar<List<AudioClip>>("DeactiveAudioList");
            MethodParmsExtensions.ReleaseVars("DeactiveAudioList");
            target = (I)sender;
        }

        [CommandSender(CoreConsts.CONTROLLER_CORE, CoreConsts.COMMAND_SOUND, SoundCommand.SUB_STOP_SOUND, 4, "SoundNotice", true)]
        private void StopBGM<I>(ref I target)
        {
            // StopBGM and StopAudio share SUB_STOP_SOUND, so IsBGM (true here, false in StopAudio)
            // is what tells the receiver which kind of sound to stop.
            ISoundNotice sender = IOCExtensions.Resolve<ISoundNotice>("SoundNotice");
            sender.IsBGM = true;
            sender.SoundName = MethodParmsExtensions.GetVar<string>("StopBGM");
            sender.IsLeapFade = MethodParmsExtensions.GetVar<bool>("StopBGM");
            // The fade-time read passes 1f alongside the "StopBGM" key.
            sender.FadeTime = MethodParmsExtensions.GetVar<float>("StopBGM", 1f);
            MethodParmsExtensions.ReleaseVars("StopBGM");
            target = (I)sender;
        }


        [CommandSender(CoreConsts.CONTROLLER_CORE, CoreConsts.COMMAND_SOUND, SoundCommand.SUB_STOP_SOUND, 4, "SoundNotice", true)]
        private void StopAudio<I>(ref I target)
        {
            ISoundNotice sender = IOCExtensions.Resolve<ISoundNotice>("SoundNotice");
            sender.IsBGM = false;
            sender.SoundName = MethodParmsExtensions.GetVar<string>("StopAudio");
            MethodParmsExtensions.ReleaseVars("StopAudio");
            target = (I)sender;

        }


    }



}
