using System;
using System.Windows.Forms;
using SDRSharp.Common;

namespace PelvaZa.FreqEntry
{
    /// <summary>
    /// Creates the panel lazily; all panel access goes through LoadGui.
    /// </summary>
    public class FreqEntryPlugin : ISharpPlugin, ICanLazyLoadGui, IMustLoadGui, ISupportStatus, IDisposable
    {
        public static string Copyright { get; } = "Copyright © Alex Sample 2022";
        private ISharpControl _controlInterface;
        private const string PluginDisplayName = "ᶠᵐˢ Frequency Entry";
        private FreqEntryPanel _freqEntryPanel;
                    
        /// <summary>
        /// Checks whether the plugin GUI has been created
        /// </summary>
        public bool IsActive => _freqEntryPanel != null;

        /// <summary>
        /// Creates the GUI panel if it does not exist yet
        /// </summary>
        public void LoadGui()
        {
            // Creates the panel at most once, so repeated LoadGui or Gui calls return the same
            // instance.
            _freqEntryPanel ??= new FreqEntryPanel(_controlInterface);
        }

        /// <summary>
        /// Initializes the plugin
        /// </summary>
        /// <param name="control">A reference to the main SDRSharp interface</param>
        public void Initialize(ISharpControl control)
        {
            // Must be set before the panel is created, because the panel's constructor subscribes
            // to this control's PropertyChanged.
            _controlInterface = control;
        }

        /// <summary>
        /// A required function of the ISharpPlugin interface
        /// </summary>
        public void Close()
        {
        }

        /// <summary>
        /// Gets the GUI user control for this plugin
        /// </summary>
        public UserControl Gui
        {
            get
            {
                LoadGui();
                return _freqEntryPanel;
            }
        }

        /// <summary>
        /// Gets the name to display in the plugin panes
        /// </summary>
        public string DisplayName => PluginDisplayName;

        /// <summary>
        /// Indicates whether to load GUI
        /// </summary>
        public bool LoadNeeded => true;

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The panel is null if the GUI was never requested, so it is disposed only when it
                // exists.
                _freqEntryPanel?.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
