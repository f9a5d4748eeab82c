/*
 * Plugin entry point for the host. Initialize stores the host control interface, and the DataTools
 * user control is built from it lazily, only once, by LoadGui or by the first read of Gui.
 * Initialize therefore has to run before either of them, or the control is built with a null
 * interface. IsActive becomes true once the control exists, and Dispose disposes that control.
 */
using System;
using System.ComponentModel;
using SDRSharp.Common;
using System.Windows.Forms;

namespace PelvaZa.DataTools
{
    public class DataToolsPlugin : ISharpPlugin,
        ICanLazyLoadGui, IMustLoadGui, ISupportStatus, IDisposable
    {
        private ISharpControl _controlInterface;
        private const string PluginDisplayName = "ᶠᵐˢ Data Tools Wizard";
        private DataTools _dataTools;
        public bool IsActive => (_dataTools != null);

        public void LoadGui()
        {
            // This guard makes repeated reads of Gui return the same control instance.
            if (_dataTools != null) return;
            _dataTools = new DataTools(_controlInterface);
        }

        public void Initialize(ISharpControl control)
        {
            _controlInterface = control;
        }

        public void Close()
        {
        }

        public UserControl Gui
        {
            get
            {
                LoadGui();
                return _dataTools;
            }
        }

        public string DisplayName => PluginDisplayName;
        public static string Copyright { get; } = "Copyright © Example Author 2022";
        public bool LoadNeeded => true;


        /// <inheritdoc />
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing) return;
            _dataTools?.Dispose();
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
