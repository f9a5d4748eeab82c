/*
 * Stores the control interface passed to Initialize and builds one metrics panel from it the first
 * time LoadGui or the Gui getter runs; disposing releases that panel.
 */
using SDRSharp.Common;
using System;
using System.Windows.Forms;

namespace PelvaZa.ScannerMetrics
{
	public class ScannerMetricsPlugin : ISharpPlugin, ICanLazyLoadGui, IMustLoadGui, ISupportStatus, IDisposable
	{
		// Entries in the plugin manifest
		public static string Copyright { get; } = "Copyright © Example Author 2022";

		/// <summary>
		/// Set only by Initialize; if LoadGui runs before Initialize, the panel is built with null.
		/// </summary>
		private ISharpControl? _controlInterface;

		#region Panel Controls

		private const string PluginDisplayName = "ᶠᵐˢ Scanner Metrics";
		private ScannerMetricsPanel? _scannerMetricsPanel;

		/// <summary>
		/// Becomes true once LoadGui has created the panel.
		/// </summary>
		public bool IsActive => _scannerMetricsPanel != null;

		public void LoadGui()
		{
			// The guard keeps a single panel, so repeated Gui reads return the same instance.
			if (_scannerMetricsPanel == null)
			{
				_scannerMetricsPanel = new ScannerMetricsPanel(_controlInterface);
			}
		}

		#endregion Panel Control

		#region Load and unload

		public void Initialize(ISharpControl control)
		{
			_controlInterface = control;
		}

		public void Close()
		{
		}

		#endregion Load and unload

		#region Properties

		public UserControl Gui
		{
			get
			{
				LoadGui();
				return _scannerMetricsPanel;
			}
		}

		public string DisplayName
		{
			get { return PluginDisplayName; }
		}

		public bool LoadNeeded => true;
		#endregion Properties

		#region IDisposable Support

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Only the panel is disposed; the control interface is left alone.
				_scannerMetricsPanel?.Dispose();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion IDisposable Support
	}
}
