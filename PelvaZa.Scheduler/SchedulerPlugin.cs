/*
 * Connects the scheduler panel to the plugin host: Initialize stores the control interface, and
 * the panel is built on the first LoadGui call or Gui read, then reused. IsActive turns true once
 * the panel exists, and disposing the plugin disposes the panel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SDRSharp.Common;

namespace PelvaZa.Scheduler
{
    public class SchedulerPlugin : ISharpPlugin, ICanLazyLoadGui, IMustLoadGui, ISupportStatus, IDisposable
    {
        #region Convenience properties

        private SchedulerPanel? _schedulerPanel;
        private ISharpControl?        _controlInterface;
        public static string Copyright => "Copyright © Alex Sample 2022";
        
        public bool IsActive => _schedulerPanel is not null;

        #endregion

        #region ICanLazyLoadGui

        public void LoadGui()
        {
            // Creates the panel only once; Initialize must have run first, since the stored
            // interface is passed on unchecked.
            _schedulerPanel ??= new SchedulerPanel(_controlInterface!);
        }

        #endregion

        #region ISharpPlugin

        private const string PluginDisplayName = "ᶠᵐˢ Scheduler";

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
                return _schedulerPanel!;
            }
        }

        public string DisplayName => PluginDisplayName;

        #endregion

        #region IMustLoadGui

        public bool LoadNeeded => true;

        #endregion

        #region IDisposable

        protected virtual void Dispose(bool disposing)
        {
            // Only the panel is released, and only on a Dispose call; with no finalizer, a false
            // argument does nothing.
            if (disposing) _schedulerPanel?.Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
