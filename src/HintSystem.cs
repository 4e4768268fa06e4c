/*
 * Builds a shuffled cycle of hints and returns them one at a time as on-screen text messages.
 * Randomize fills a queue with every Hints value from GameSpeed to UniqueAircraftPerformance in
 * random order. DequeueNextHint then rotates the queue, putting each hint back at the tail, so the
 * same order repeats after a full cycle. GetHint turns the chosen value into a GenericTextMessage
 * that uses the global hint style and duration. Calling Randomize again replaces the queue with a
 * fresh order.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

using Legends.Messages;
using Legends.Common;

namespace Legends
{
    public class HintSystem
    {
        /// <summary>
        /// Holds the current order. DequeueNextHint rotates it, and Randomize replaces it.
        /// </summary>
        private Queue<Hints> _hintsQueue;

        public HintSystem()
        {
            this.Initialise();
        }

        private void Initialise()
        {
            this.Randomize();
        }

        public void Randomize()
        {
            // The loop walks the enum's underlying integers from GameSpeed up to
            // UniqueAircraftPerformance. It therefore relies on those two being the lowest and
            // highest hints, and any integer in between without a case in GetHint produces a null
            // message.
            Hints totalEnumStart = Hints.GameSpeed;
            Hints totalEnumEnd = Hints.UniqueAircraftPerformance;
            List<Hints> list = new List<Hints>();
            for (Hints current = totalEnumStart; current <= totalEnumEnd; current++)
            {
                list.Add(current);
            }

            // Shuffle the list.
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = RandomHelper.GetRandomInt(0, i + 1);
                // Skips the swap when j and i are the same slot, since swapping would change
                // nothing.
                if (j != i)
                {
                    Hints swap = list[j];
                    list[j] = list[i];
                    list[i] = swap;
                }
            }
            _hintsQueue = new Queue<Hints>(list);
        }

         
        /// <summary>
        /// Taking the head and putting it back at the tail rotates the queue. Starting from A, B,
        /// C, this returns A and leaves B, C, A. Queue.Dequeue throws if the queue is empty, which
        /// would happen only if the Randomize range produced nothing.
        /// </summary>
        public IMessage DequeueNextHint(MessageSystem messageSystem)
        {
            Hints hint = _hintsQueue.Dequeue();
            _hintsQueue.Enqueue(hint);
            return this.GetHint(hint, messageSystem);
        }

        
        private IMessage GetHint(Hints hint, MessageSystem messageSystem)
        {
            // Stays null for any value without a matching case below.
            IMessage result=null;
            switch (hint)
            {
                // Texts with a {0} placeholder pass a one-element string array to fill it. The
                // others use the constructor without arguments.
                case Hints.GameSpeed:
                    result =  new GenericTextMessage(
                            messageSystem, 
                            MessageAnimationStyle.GlobalHint,
                            Constants.HintDurationSeconds,
                            "Want faster gameplay? Try the {0} Speed options in the Lobby",
							new string[]{ "6" }
							);
                    break;

                case Hints.EarnRockets:
                    result = new GenericTextMessage(
                            messageSystem,
                            MessageAnimationStyle.GlobalHint,
                            Constants.HintDurationSeconds,
                            "Earn rockets by scoring streaks of hits on your enemy."
                            );
                    break;

                case Hints.LevelUpReward:
                    result = new GenericTextMessage(
                            messageSystem,
                            MessageAnimationStyle.GlobalHint,
                            Constants.HintDurationSeconds,
                            "As you earn Rockets you also level-up, \r\ngiving an even greater rocket award next time!"
                            );
                    break;

                case Hints.DontUnderestimateBullets:
                    result = new GenericTextMessage(
                            messageSystem,
                            MessageAnimationStyle.GlobalHint,
                            Constants.HintDurationSeconds,
                            "Rockets are great, but don't underestimate your guns!"
                            );
                    break;

                case Hints.JoinInDropOutFreely:
                    result = new GenericTextMessage(
                            messageSystem,
                            MessageAnimationStyle.GlobalHint,
                            Constants.HintDurationSeconds,
                            "A second player can join-in & drop-out\r\nfreely during a game for splitscreen play."
                            );
                    break;

                // From here through ControlToZoomOut, each text refers to its control only through
                // {0}, with the one-character argument supplied alongside.
                case Hints.ControlToSteer:
                    result = new GenericTextMessage(
                            messageSystem,
                            MessageAnimationStyle.GlobalHint,
                            Constants.HintDurationSeconds,
                            "Use {0} to steer your aircraft. Point it where you want to fly.",
							new string[]{ " " }
							);
                    break;

                case Hints.ControlToFireGuns:
                    result = new GenericTextMessage(
                            messageSystem,
                            MessageAnimationStyle.GlobalHint,
                            Constants.HintDurationSeconds,
                            "Hold {0} to fire your guns.",
							new string[]{ "'" }
							);
                    break;

                case Hints.ControlToFireRockets:
                    result = new GenericTextMessage(
                            messageSystem,
                            MessageAnimationStyle.GlobalHint,
                            Constants.HintDurationSeconds,
                            "Press {0} to fire rockets.",
							new string[]{ ")" }
							);
                    break;

                case Hints.ControlToSpeedUp:
                    result = new GenericTextMessage(
                            messageSystem,
                            MessageAnimationStyle.GlobalHint,
                            Constants.HintDurationSeconds,
                            "Hold {0} to speed up.",
							new string[]{ "+" }
							);
                    break;

                case Hints.ControlToManeuver:
                    result = new GenericTextMessage(
                            messageSystem,
                            MessageAnimationStyle.GlobalHint,
                            Constants.HintDurationSeconds,
                            "Getting shot?  Shake 'em off with a special maneuver {0}",
							new string[]{ "," }
							);
                    break;

                case Hints.ControlToLookAround:
                    result = new GenericTextMessage(
                            messageSystem,
                            MessageAnimationStyle.GlobalHint,
                            Constants.HintDurationSeconds,
                            "Use {0} to look around.",
							new string[]{ "\"" }
							);
                    break;

                case Hints.ControlToZoomOut:
                    result = new GenericTextMessage(
                            messageSystem,
                            MessageAnimationStyle.GlobalHint,
                            Constants.HintDurationSeconds,
                            "Hold {0} to zoom-out your view and see more.",
							new string[]{ "&" }
							);
                    break;

                // SmartView and the hints after it take no arguments. Their line breaks come from
                // the embedded \r\n sequences.
                case Hints.SmartView:
                    result = new GenericTextMessage(
                            messageSystem,
                            MessageAnimationStyle.GlobalHint,
                            Constants.HintDurationSeconds,
                            "Your normal view automatically adjusts\r\nso you should always have a sense of\r\nwhere the nearest enemy is."
                            );
                    break;

                case Hints.GunsOverheat:
                    result = new GenericTextMessage(
                            messageSystem,
                            MessageAnimationStyle.GlobalHint,
                            Constants.HintDurationSeconds,
                            "Your guns can overheat, so fire in bursts."
                            );
                    break;

                case Hints.PromoteAirShow:
                    result = new GenericTextMessage(
                            messageSystem,
                            MessageAnimationStyle.GlobalHint,
                            Constants.HintDurationSeconds,
                            "Too much carnage? Try skywriting in Air-show mode."
                            );
                    break;
                    
                // This is the end bound used by Randomize. A hint placed after it in the enum
                // would never enter the queue unless that bound moved too.
                case Hints.UniqueAircraftPerformance:
                    result = new GenericTextMessage(
                            messageSystem,
                            MessageAnimationStyle.GlobalHint,
                            Constants.HintDurationSeconds,
                            "Each type of aircraft performs differently.\r\nFaster, Tighter turns? Try them all."
                            );
                    break;
            }
            return result;            
        }
    }
}
