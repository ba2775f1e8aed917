/*
 * Keeps one boolean flag and raises PropertyChanged on every assignment so bound views refresh,
 * logging each call through a per-type coverage logger.
 */
using System.ComponentModel;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    public class ModifiedFlag : INotifyPropertyChanged
    {
        //Helper variables
        private ABPDCodeCoverage abpdcc = null;

        //Constructor
        public ModifiedFlag()
        {
            // This must run first, because the getter, setter and notifier all call this logger
            // and would throw on a null field.
            abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(GetType());
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
        }

        //Interface
        private bool m_data;

        public bool ModifiedFlagProperty
        {
            get
            {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                return m_data;
            }
            set
            {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                m_data = value;
                // Fires on every set, even when the new value equals the old one.
                OnPropertyChanged("ModifiedFlagProperty");
            }
        }
               
        //Events
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string info)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Because of the local copy, a handler removed after the null check cannot cause a
            // null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
