/*
 * Implements an SDR# plugin whose panel is built lazily: Initialize stores the host control, and
 * the first LoadGui call or Gui read creates the panel from it. Initialize must run first, since
 * the panel is created only once and is never rebuilt.
 */
using System;
using System.Windows.Forms;
using SDRSharp.Common;

namespace PelvaZa.ScannerDecisions;

public class ScanDecisionsPlugin : ISharpPlugin, ICanLazyLoadGui, IMustLoadGui, ISupportStatus, IDisposable
{
    /// <summary>
    /// True only after the panel has been created.
    /// </summary>
    public bool IsActive => _scanDecisionsPanel != null;

    public void LoadGui()
    {
        // Repeated calls keep the existing panel.
        if (_scanDecisionsPanel != null) { return; }

        _scanDecisionsPanel = new ScanDecisionsPanel(_controlInterface);
    }

    public void Initialize(ISharpControl control)
    {
       _controlInterface = control;
    }

    public void Close()
    { }

    public UserControl Gui
    {
        get
        {
            // Reading Gui creates the panel if needed, so hosts need not call LoadGui first.
            LoadGui();
            return _scanDecisionsPanel;
        }
    }

    public string DisplayName => PluginDisplayName;

    public bool LoadNeeded => true;

    protected virtual void Dispose(bool disposing)
    {
        // Only the panel is released; with false nothing is freed.
        if (disposing) { _scanDecisionsPanel?.Dispose(); }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    #region vars

    private ISharpControl _controlInterface;
    #endregion

    #region constants

    private const string PluginDisplayName = "ᶠᵐˢ Scanner Decisions";
    private ScanDecisionsPanel _scanDecisionsPanel;

    public static string Copyright { get; } = "Copyright © Sample Developer 2022";
    #endregion
}
