/*
 * Carries an engine state and message to event handlers, adding a short status title that the
 * constructor picks from the state.
 */
using System;

namespace DigitizerEngine
{
    public class StateEventArgs : EventArgs
    {
        /// <summary>
        /// Several states share a title: disconnect, kernel, giveup, error and nofilm give "ERROR";
        /// trying, wait, normalize, load and eject give "WAIT"; startScan, scanning and stopScan
        /// give "SCAN". The message is stored as passed, whatever the state.
        /// </summary>
        public StateEventArgs(ENGINE_STATE s, string msg)
        {
            state = s;
            statusMsg = msg;
            switch (s)
            {
                case ENGINE_STATE.trying:
                    statusTitle = "WAIT";
                    break;
                case ENGINE_STATE.connect:
                    statusTitle = "CONNECT";
                    break;
                case ENGINE_STATE.disconnect:
                    statusTitle = "ERROR";
                    break;
                case ENGINE_STATE.kernel:
                    statusTitle = "ERROR";
                    break;
                case ENGINE_STATE.reset:
                    statusTitle = "RESET";
                    break;
                case ENGINE_STATE.giveup:
                    statusTitle = "ERROR";
                    break;
                // idle, like any value not listed, sets no title, so statusTitle stays null.
                case ENGINE_STATE.idle:
                    break;
                case ENGINE_STATE.ready:
                    statusTitle = "READY";
                    break;
                case ENGINE_STATE.wait:
                    statusTitle = "WAIT";
                    break;
                case ENGINE_STATE.stop:
                    statusTitle = "STOP";
                    break;
                case ENGINE_STATE.error:
                    statusTitle = "ERROR";
                    break;
                case ENGINE_STATE.info:
                    statusTitle = "INFO";
                    break;
                case ENGINE_STATE.abort:
                    statusTitle = "ABORT";
                    break;
                case ENGINE_STATE.startScan:
                    statusTitle = "SCAN";
                    break;
                case ENGINE_STATE.scanning:
                    statusTitle = "SCAN";
                    break;
                case ENGINE_STATE.stopScan:
                    statusTitle = "SCAN";
                    break;
                case ENGINE_STATE.normalize:
                    statusTitle = "WAIT";
                    break;
                case ENGINE_STATE.load:
                    statusTitle = "WAIT";
                    break;
                case ENGINE_STATE.nofilm:
                    statusTitle = "ERROR";
                    break;
                case ENGINE_STATE.eject:
                    statusTitle = "WAIT";
                    break;
                case ENGINE_STATE.download:
                    statusTitle = "DOWNLOAD";
                    break;
                default:
                    break;
            }
        }//end ctor
        /// <summary>
        /// Public fields set by the constructor; changing state afterwards does not update
        /// statusTitle.
        /// </summary>
        public ENGINE_STATE state;
        public string statusTitle;
        public string statusMsg; 
    }
}
