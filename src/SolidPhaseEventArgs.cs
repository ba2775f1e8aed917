/*
 * Carries a pure component and a particle-size-distribution flag as event data, both set once in
 * the constructor and exposed read-only; each constructor and getter call is logged to a coverage
 * recorder.
 */
using System;
using BelneLia.BatchPlus.Types;
using BelneLia;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    public class SolidPhaseEventArgs : EventArgs
    {
        private readonly PureComponent m_pureComponent;
        private readonly bool m_bEnablePartSizeDist;

        private ABPDCodeCoverage abpdcc;

        public SolidPhaseEventArgs(PureComponent pc, bool enable)
        {
            // The recorder is fetched for the runtime type before the first log call, since abpdcc
            // stays null until assigned.
            abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(this.GetType());
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // Stored as passed, with no null check.
            m_pureComponent = pc;
            m_bEnablePartSizeDist = enable;
        }

        public PureComponent PureComponent
        {
            get
            {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                return m_pureComponent;
            }
        }


        public bool EnableParticleSizeDistribution
        {
            get
            {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                return m_bEnablePartSizeDist;
            }
        }
    }
}
