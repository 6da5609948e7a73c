using System;
using System.Windows;
using System.Windows.Controls;
using MelronixComponents;

namespace IxriRel
{
    /// <summary>
    /// Shows an AboutMelronixPro window as a borderless splash. Set frmNewSplash first; otherwise
    /// both methods do nothing. Errors are only logged, so a failing splash never stops the caller.
    /// </summary>
    class SplashScreen
    {
        #region Create instance of SplashScreen
        public SplashScreen()
        { }
        #endregion

        #region Variable/Property Specification
        //Current SplashScreen Form


        private AboutMelronixPro frmSplash; 

        public AboutMelronixPro frmNewSplash
        {
            get { return frmSplash; }
            set { frmSplash = value; }
        }
        private GlobalModule gcGlobalConfiguration = new GlobalModule();

        #endregion

        #region Show splash
        /// <summary>
        /// <doc>This method shows the splash that was set with frmNewSplash.</doc>
        /// </summary>
        public void ShowSplash()
        {
            try
            {
                if (frmSplash != null)
                {   //show splash form
                    // These must be set before Show, because WPF rejects AllowsTransparency
                    // changes on a window that is already shown.
                    frmSplash.WindowStyle = System.Windows.WindowStyle.None;
                    
                    frmSplash.ResizeMode = ResizeMode.CanResizeWithGrip;
                    frmSplash.AllowsTransparency = false;
                    //show form 
                    frmSplash.Show();
                    
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }
        #endregion

        #region Close splash
        /// <summary>
        /// <doc>This method closes the splash that was shown.</doc>
        /// </summary>
        public void CloseSplash()
        {
            try
            {

                if (frmSplash != null)
                {
                    frmSplash.Close();
                    // Dispose runs only when the window type implements IDisposable.
                    if (frmSplash is IDisposable)
                    {
                        (frmSplash as IDisposable).Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }
        #endregion
    }
}
