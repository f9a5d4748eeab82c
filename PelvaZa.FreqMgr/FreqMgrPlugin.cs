#region Using Directives

using PelvaZa.Common;
using System;
using System.ComponentModel;
using System.Windows.Forms;

#endregion Using Directives

namespace PelvaZa.FreqMgr
{
    /// <summary>
    /// Represents the plugin instance for the frequency manager.
    /// </summary>
    public class FreqMgrPlugin : SDRSharp.Common.ISharpPlugin, SDRSharp.Common.ICanLazyLoadGui, SDRSharp.Common.IMustLoadGui, SDRSharp.Common.ISupportStatus, IDisposable
    {

        #region Declarations

        private const string PluginDisplayName = "ᶠᵐˢ Frequency Manager+Scanner";
        private SDRSharp.Common.ISharpControl _controlInterface;

        public static string Copyright { get; } = "Copyright © Alex Sample 2022";

        private FreqMgrPanel _frequencyManagerPanel;

        public bool IsActive
        {
            // True only after LoadGui has built the panel; the Gui getter builds it on first
            // access.
            get { return _frequencyManagerPanel != null; }
        }

        #endregion Declarations

        #region Dispose

        /// <summary>
        /// Only the panel is released. It is null if the host never asked for the GUI.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {

                _frequencyManagerPanel?.Dispose();

            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion Dispose

        #region Production Methods

        /// <summary>
        /// Loads the user interface.
        /// </summary>
        public void LoadGui()
        {
            // The panel is built once and reused on every later call, so the host always gets the
            // same control.
            if (_frequencyManagerPanel == null)
            {

                // The panel receives the control interface stored by Initialize. If LoadGui runs
                // first, the panel gets null.
                _frequencyManagerPanel = new FreqMgrPanel(_controlInterface);

            }
        }

        /// <summary>
        /// Initializes the plugin with the specified control interface.
        /// </summary>
        /// <param name="control">The control interface.</param>
        public void Initialize(SDRSharp.Common.ISharpControl control)
        {
            _controlInterface = control;
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public void Close()
        {
        }

        /// <summary>
        /// Gets the GUI.
        /// </summary>
        /// <value>The GUI.</value>
        public UserControl Gui
        {
            get
            {

                // This getter is lazy. Reading Gui before LoadGui still returns a built panel.
                LoadGui();
                return _frequencyManagerPanel;

            }
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName
        {
            get { return PluginDisplayName; }
        }

        /// <summary>
        /// Determines whether [is GUI load needed].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is GUI load needed]; otherwise, <c>false</c>.
        /// </value>
        public bool LoadNeeded
        {
            // Always true, so the host always loads the GUI.
            get { return true; }
        }

        #endregion Production Methods

    }
}
