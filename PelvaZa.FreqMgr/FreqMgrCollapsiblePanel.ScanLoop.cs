using PelvaZa.Common;
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using static PelvaZa.Common.Shared;

namespace PelvaZa.FreqMgr
{
	using SDRSharp.Radio;
 	public sealed partial class FreqMgrCollapsiblePanel : UserControl
    {
		#region SCANNER

		private void ScanLauncher()
		{
			try
			{
				_scanTargetSigStrength = (float)targetDb.Value;

				var pause = new AutoResetEvent(false);

				// The timeouts are held in seconds and converted to milliseconds to compare
				// against the stopwatch values.
				var watchdogSkip = _scanWatchdogSkipSeconds * 1000;
				var cutoffSkip = _scanCutoffSkipSeconds*1000;

				while (ScanCanContinue())
				{
					try
					{
						// All three stopwatches restart from zero for each new frequency, so no
						// timeout carries over from the previous station.
						_scanNotBusyTimer.Reset();
						_scanWatchdog.Reset();
						_scanCutoff.Reset();

						_scanBusyScanning = true;

						if (_scanSlowdownMs > 0)
						{
							ScanDisplayDecision(_controlInterface.Frequency, $"Pausing {_scanSlowdownMs}ms as set in Preferences", false);
							pause.WaitOne(_scanSlowdownMs);
						}

						_currDescription = Shared.UnidText;

						ScanFindNextFreq();

						// Runs on the UI thread because ProcessFreqChange updates controls. It
						// fills the _curr* fields read just below.
						this.Invoke(new Action(ProcessFreqChange));

						if (!ScanCanContinue()) // if user stopped lets get out of here now!!
							return;

						_scanFrequencyActivityEventArgs = new FrequencyActivityEventArgs
						{
							ReceptionStart = DateTime.Now,
							ReceptionEnd = DateTime.Now,
							Frequency = _controlInterface.Frequency,
							Center = _controlInterface.CenterFrequency,
							CallSign = _currCallsign,
							Description = _currDescription,
							Notes = _currNotes,
							Protocol = _currProtocol,
							Service = _currService,
							TimeoutSeconds = Convert.ToInt32(secDelay.Text),
							MinimumSignalStrength = Convert.ToInt32(targetDb.Value),
							ActualSignalStrength = _scanCurrentdB,
							StepSize = _controlInterface.StepSize
						};

						ScanDisplayDecision(_controlInterface.Frequency, _currDescription, false);

						if (_scanUpdateDateTime) EnqueueFreqRecord(false, false);

						if (_scanEnableCutoff)
						{
							_scanCutoff.Start();
						}

						if (_scanEnableWatchdog)
						{
							_scanWatchdog.Start();
						}

						// start at this point if the currentFreq is busy (ie. we just tuned to a busy frequency)
						var skipped = false;
						// Outer loop: one pass covers a busy period followed by a decay wait. It
						// repeats while the signal keeps coming back.
						while (_scanFreqIsBusy)
						{
							if (!ScanCanContinue()) return;

							if (_scanSkipFreq)
							{
								_scanSkipFreq = false;
								ScanDoSkip();
								break;
							}

							// While Hold is checked, the loop stays here even after the signal
							// drops.
							while (_scanFreqIsBusy || scanHoldButton.Checked)
							{
								if (!ScanCanContinue())
								{
									return;
								}

								if (_scanSkipFreq)
								{
									_scanSkipFreq = false;
									ScanDoSkip();
									skipped = true;
									break;
								}

								ScanCheckSignalStrength();

								if (_scanLogNewFreqs)
								{
									EnqueueFreqRecord(false, false);
								}

								// The cutoff wins over the watchdog. It ends the stay regardless
								// of Hold, and may lock out the frequency.
								if (_scanCutoff.IsRunning && _scanCutoff.ElapsedMilliseconds >= cutoffSkip)
								{
									_scanNotBusyTimer.Stop();
									_scanWatchdog.Stop();

									if (_scanCutoffLockFreqs) scanLockOutButton.PerformClick();

									ScanDisplayDecision(_controlInterface.Frequency, "Cutoff timed out; scanning resumes", false);
									_scanFrequencyActivityEventArgs.LogReason = "Cutoff";
									FireFrequencyActivity();

									ScanDoSkip();
									skipped = true;
									break;
								}
								else if (_scanWatchdog.IsRunning && _scanWatchdog.ElapsedMilliseconds >= watchdogSkip)
								{
									if (scanHoldButton.Checked)
									{
										// Hold postpones the watchdog indefinitely by restarting
										// it.
										_scanWatchdog.Restart();
										continue;
									}
									else
									{
										_scanCutoff.Stop();
										ScanDisplayDecision(_controlInterface.Frequency, "Watchdog timed out; scanning resumes", false);
										_scanFrequencyActivityEventArgs.LogReason = "Watchdog";
										FireFrequencyActivity();

										// After this skip, skipped is not set, so control stays in
										// the loop with _scanFreqIsBusy cleared by the reset.
										ScanDoSkip();
									}
								}

								if (_scanSkipFreq)
								{
									_scanSkipFreq = false;
									ScanDoSkip();
									skipped = true;
									break;
								}
							}

							if (skipped) break;

							if (!ScanCanContinue()) return;

							// A zero decay setting skips the wait after the signal drops and moves
							// straight on.
							if (secDelay.Value == 0) break;

							_scanNotBusyTimer.Start();

							// _delayMs is 0 right after a skip, so this wait does not run in that
							// case.
							while (!_scanFreqIsBusy && _delayMs > 0)
							{
								// Since we are in the middle of a "wait for a decay" loop we do not want
								// the watchdog timer to kill us while we wait
								_scanWatchdog.Reset();

								if (!ScanCanContinue())
								{
									_scanNotBusyTimer.Reset();
									return;
								}

								if (_scanSkipFreq)
								{
									_scanSkipFreq = false;
									ScanDoSkip();
									skipped = true;
									break;
								}

								ScanCheckSignalStrength();

								if (!_scanFreqIsBusy && _scanNotBusyTimer.ElapsedMilliseconds > _delayMs && !scanHoldButton.Checked)
								{
									ScanDisplayDecision(_controlInterface.Frequency, "Timed out waiting for more", false);
									_scanFrequencyActivityEventArgs.LogReason = "Timed out";
									FireFrequencyActivity();
									break;
								}

								if (_scanFreqIsBusy) break; // we went busy again so let's break out and go back to work
							}

							if (skipped) break;

							// Reloads the decay time for the next busy period, because a skip
							// zeroes it.
							_delayMs = Convert.ToInt64(secDelay.Value * 1000);
							_scanNotBusyTimer.Reset();

							// The watchdog was kept at zero during the decay wait. It starts
							// counting again here.
							if (_scanEnableWatchdog) _scanWatchdog.Start(); // restart the watchdog from after the timer stops
						}
					}
					catch (Exception e)
					{
						LogError(
							$"The error was: {e.Source} \n\r" + e.Message + " \n\r " + e.StackTrace.Trim(),
							MethodBase.GetCurrentMethod().Name);
					}
				}
			}
			catch (Exception e)
			{
				var text = "An error occurred.  The error was: " + e.Source + " \n\r" + e.Message + " \n\r " + e.StackTrace.Trim();
				LogError(text, MethodInfo.GetCurrentMethod().Name);
				MessageBox.Show(text, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private static void LogError(string text, string method)
		{
			using var outputFile = new StreamWriter(FreqMgrPath + @"\PelvaZaException.txt", true);
			outputFile.AutoFlush = true;
			outputFile.WriteLine("===========================");
			outputFile.WriteLine(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString());
			outputFile.WriteLine(method);
			outputFile.WriteLine(text);
			outputFile.WriteLine("\n\r");
		}

		private void ScanDoSkip()
		{
			// A zero delay makes the decay wait exit at once.
			_delayMs = 0; //force this to 0 to do an immediate skip at next time through the loop!
			ScanResetForNewFreq();
		}

		private void ScanResetForNewFreq()
        {
			_scanNotBusyTimer.Stop();
            _scanWatchdog.Stop();

			_scanSkipFreq = false;
			_scanFreqIsBusy = false;
            _scanCurrentdB = -1000;
            // Skipping always moves exactly one step above the current frequency and waits for the
            // tuner before the next search.
            ScanSetFreq(_controlInterface.Frequency+_stepSize);
            ScanWaitForRadioSettle();
        }

		private void ScanFindNextFreq()
		{
			try
			{
				if (!ScanCanContinue()) return;

				if (scanGroupRB.Checked)
					ScanFindNextFreqByGroupMember();
				else
					ScanFindNextFreqInRange();
			}
			catch (ObjectDisposedException)
			{
				LogError("An ObjectDisposedException error occurred.", MethodBase.GetCurrentMethod().Name);
			}
			catch (Exception e)
			{
				MessageBox.Show(
					"An error occurred.  The error was: \n\r" + e.Message + "\n\r" + e.StackTrace.Trim(),
					"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void ScanFindNextFreqInRange()
		{
			try
			{
				// Re-checks before doing any work, because a stop may have arrived after the
				// caller's check.
				if (!ScanCanContinue()) return;  // to avoid recursion

				var sig = new AutoResetEvent(false);
				var foundFreq = false;

                _scanBusyScanning = true;
				// The busy flag is cleared first, so a stale busy state from the previous station
				// cannot end the search early.
				_scanFreqIsBusy = false; // we weren't busy when the scan_Freq started!
				_scanMultipleRecordsExist = false;

				// Clear out the row highlight
				_browseForm?.DeselectCurrentRow();

				// Audio stays muted while searching and is unmuted only when a frequency is found
				// or the search ends normally.
				AudioMute();

				while (_scanCanScan && !foundFreq)
				{
					while (scanHoldButton.Checked) sig.WaitOne(100);

					float[] mySpectrumData = null;
					// Bins per step: the distance from the tuned frequency to the top of the
					// visible spectrum, rounded to a whole number of steps. Example: center
					// 100,000,000, half span 1,000,000, tuned 99,500,000, step 12,500 gives
					// 1,500,000 / 12,500 = 120 steps, so 1,500,000.
					var arrayLenNormal = (long)Math.Round((_controlInterface.CenterFrequency + _scanHalfSpectrumSize - _controlInterface.Frequency) / (double)_stepSize, MidpointRounding.AwayFromZero) * _stepSize;
					// In low-res mode the length is scaled by FFTResolution / TunableBandwidth, so
					// each element covers more than one hertz.
					var arrayLenFLR = Convert.ToInt64(arrayLenNormal * _scanResolutionScale);
					try
					{
						mySpectrumData = _scanHiRes ? new float[arrayLenNormal] : new float[arrayLenFLR];
					}
					catch { }

					_controlInterface.GetSpectrumSnapshot(_scanSpectrumBins, 1, 0);

					try
					{
						if (_scanHiRes)
						{
							try
							{
								// Copies from the tail of the snapshot, on the assumption that the
								// tail lines up with the range above the tuned frequency. A copy
								// that does not fit is swallowed, leaving the buffer zeros or
								// null.
								Array.Copy(_scanSpectrumBins, _scanSpectrumBins.Length - mySpectrumData.Length, mySpectrumData, 0, arrayLenNormal);
							}
							catch { }
						}
						else
						{
							try
							{
								Array.Copy(_scanSpectrumBins, _scanSpectrumBins.Length - mySpectrumData.Length, mySpectrumData, 0, arrayLenFLR);
							}
							catch { }
						}
					}
					catch { }

					var desiredSignalStrength = -1000f;
					long ptr = 0;

					// Stops at the first bin at or above the target. ptr then points one past that
					// bin, so the mapped frequency lands one bin high.
					while (desiredSignalStrength < _scanTargetSigStrength && ptr < mySpectrumData.Length) // in High Res mode the spectrum size may be smaller than the array
					{
						desiredSignalStrength = mySpectrumData[ptr];
						if (_scanEnableBenchmark)
						{
							// In benchmark mode no bin can ever match, so the whole range is swept
							// without stopping, which is what gets timed.
							desiredSignalStrength = -1000;
						}
						ptr++;
						if (!scanButton.Checked) return; //if stop scan pushed, get out
					}

					// No bin matched: jump ahead by the full visible span, or wrap to the low end
					// once the high end is passed.
					if (ptr == mySpectrumData.Length)
					{
						var newTempFreq = _controlInterface.Frequency + arrayLenNormal;
						if (newTempFreq > _hiFreq)
						{
							// stats, count the loops and frequencies evaluated, this is an approximation as the data will be
							// updated in bursts
							if (_scanEnableBenchmark)
							{
								_scanBenchmarkLoopCount++;
								_scanBenchmarkFreqCount++;
							}

							if (!scanButton.Checked) return;
							ScanSetFreq(_lowFreq);
						}
						else
						{
							if (!scanButton.Checked) return;
							ScanSetFreq(newTempFreq);
						}

						// if doing a benchmark, don't pause and don't run until the tuner settles...
						if (!_scanEnableBenchmark) ScanWaitForRadioSettle();
					}
					else
					{
						// Map the pointer back to a frequency offset; in low res mode scale it up to the normal resolution
						long newFreq;
						if (_scanHiRes)
						{
							newFreq = ptr;
						}
						else
						{
							// Converts a low-res bin index to hertz. The bin is scaled before the
							// division, so a ratio that is not whole is not truncated.
							newFreq = (long)arrayLenNormal * ptr / arrayLenFLR;
						}

						if (_controlInterface.Frequency + newFreq > _hiFreq)
						{
							if (!scanButton.Checked) return;
							ScanSetFreq(_lowFreq);
						}
						else
						{
							// rationalize currFreq (pin it to the desired tune_Freq boundaries)
							var tempFreq = _controlInterface.Frequency + newFreq;
							long currNewFreq2;

							if (_scanSnapToStepSize)
								currNewFreq2 = (int)Math.Round((double)tempFreq / _stepSize, MidpointRounding.AwayFromZero) * _stepSize;
							else
								currNewFreq2 = tempFreq;

							// Any locked station from the candidate up to just under half the
							// filter width above it makes the candidate count as locked out.
							var halfSpectrumWidth = (decimal)((_controlInterface.FilterBandwidth-100) / 2);
							var tFreq1 = currNewFreq2.ToString(CultureInfo.InvariantCulture);
							var tFreq2 = ((decimal)currNewFreq2 + halfSpectrumWidth).ToString(CultureInfo.InvariantCulture);
							var dataRow = StationTableSelect("Frequency >= " + tFreq1 + " and Frequency <= " + tFreq2 + " and Locked = 1", false);

							if (dataRow.Length != 0)
							{
								ScanDisplayDecision(currNewFreq2, $"{desiredSignalStrength:N0}dBFS detected but freq is Ignored", true);
								// Steps one step past the locked frequency, so the next snapshot
								// does not find the same peak again.
								ScanSetFreq(currNewFreq2+_stepSize);
								continue;
							}

							//Tune to the suspected frequency and pause for a moment or two while the busy condition stabilizes
							ScanSetFreq(currNewFreq2);
							PauseForBusyTest.WaitOne(100);

							//read the sideways busy status LED
							ScanWaitForRadioSettle();

							if (_scanFreqIsBusy)
							{   //Verify that we are still busy at the designated frequency after a short pause, SetFreq may not be exact!
								// Takes a second reading after tuning, because the settle loop can
								// report busy on a transient.
								Thread.Sleep(100);
								ScanCheckSignalStrength();

								//It really wasn't busy and the ScanWaitForRadioSettle() led us astray! 
								if (_scanCurrentdB < _scanTargetSigStrength)
								{
									ScanDisplayDecision(currNewFreq2, $"{desiredSignalStrength:N0}dBFS detected but was {_scanCurrentdB:N0}dBFS after tuning", true);
									// Steps past it, as for an ignored frequency, so the next
									// snapshot does not find the same peak again.
									ScanSetFreq(currNewFreq2+_stepSize);
									continue;
								}
							}

							if (!_scanFreqIsBusy) // if NOT busy then we have nothing to work with so lets keep scanning
							{
								ScanDisplayDecision(currNewFreq2, $"{desiredSignalStrength:N0}dBFS detected but was {_scanCurrentdB:N0}dBFS after tuning", true);
								if (_scanSlowdownMs > 0)
								{
									ScanDisplayDecision(_controlInterface.Frequency, $"Pausing {_scanSlowdownMs}ms as set in Preferences", false);
									sig.WaitOne(_scanSlowdownMs);
								}
							}
							else // frequency is busy - if this is new find show it for dwell time else start dwelling again.
							{
								foundFreq = true;
								ScanDisplayDecision(currNewFreq2, $"{_scanCurrentdB:N0}dBFS tuned", true);
							}
						}
					}
				}

				_scanBusyScanning = false;
				AudioUnmute();
			}
			catch (ObjectDisposedException)
			{
				LogError("An ObjectDisposedException error occurred.", MethodBase.GetCurrentMethod().Name);
			}
			catch (Exception e)
			{
				MessageBox.Show("An error occurred.  The error was: \n\r" + e.Message + "\n\r" + e.StackTrace.Trim(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void ScanFindNextFreqByGroupMember()
		{
			try
			{
				if (!ScanCanContinue()) return;  // to avoid recursion

				var sig = new AutoResetEvent(false);
				var foundFreq = false;

				_scanBusyScanning = true;
				_scanFreqIsBusy = false; // we weren't busy when the scan_Freq started!
				_scanMultipleRecordsExist = false; // fail safe

				// Clear out the row highlight
				_browseForm?.DeselectCurrentRow();

				AudioMute();

				while (_scanCanScan && !foundFreq)
				{
					try
					{
						while (scanHoldButton.Checked) sig.WaitOne(100);

						_scanCurrentGroupStation = ScanGetNextStation();
						var currNewFreq = Convert.ToInt64(_scanCurrentGroupStation["Frequency"]);

						if (_scanEnableBenchmark)
						{
							_scanBenchmarkFreqCount++;
						}

						// Half a step is subtracted from the bin index, so the search window
						// starts half a step below the station.
						var multiplier = _stepSize / 2;
						long ptr;
						long arrayMaxPtr;
						var arrayMinPtr = _controlInterface.CenterFrequency - _scanHalfSpectrumSize;
						var currNewFreqMax = _controlInterface.CenterFrequency + _scanHalfSpectrumSize;

						if (currNewFreq < _controlInterface.Frequency || currNewFreq > currNewFreqMax)      //If frequency is not in current spectrum range then set radio to it
						{
							ScanSetFreq(currNewFreq);
							ScanWaitForRadioSettle();
							arrayMinPtr = _controlInterface.CenterFrequency - _scanHalfSpectrumSize;
							// After retuning, the window is computed from the actual tuned
							// frequency rather than the stored one, because the radio may not land
							// exactly.
							arrayMaxPtr = _controlInterface.Frequency - arrayMinPtr - multiplier;
						}
						else
						{
							arrayMaxPtr = currNewFreq - arrayMinPtr - multiplier;
						}

						var mySpectrumData = new float[_tunableBandwidth];
						_controlInterface.GetSpectrumSnapshot(mySpectrumData, 1, 0);

						//Compare the spectrum data around the station against the user defined noise floor.
						var desiredSignalStrength = -1000f;
						var numMatchCount = 1L; //let us know how pronounced is our signal?
						var halfBandwidthBelow = arrayMaxPtr;
						// The window spans 0.9 of a step above its start. The loop also stops
						// after at most stepSize bins or at the end of the buffer.
						var halfBandwidthAbove = Convert.ToInt64(halfBandwidthBelow + _stepSize * 0.9);

						try
						{
							for (ptr = arrayMaxPtr; desiredSignalStrength < _scanTargetSigStrength && numMatchCount < _stepSize && ptr < halfBandwidthAbove && ptr < mySpectrumData.Length; ptr++, numMatchCount++)
							{
								if (mySpectrumData[ptr] > desiredSignalStrength)
								{
									// Stores the peak truncated to a whole dB.
									desiredSignalStrength = (int)mySpectrumData[ptr];
								}
							}
						}
						catch
						{
						}

						// numMatchCount is never more than stepSize, so this test only triggers
						// when halfBandwidthAbove is small.
						if (numMatchCount > halfBandwidthAbove) continue;  //if the spectrum square is greater than our bandwith we should just keep moving		
						if (desiredSignalStrength < _scanTargetSigStrength)
						{
							ScanDisplayDecision(currNewFreq, $"scanned but is not active", true);
							continue;
						}

						ScanSetFreq(currNewFreq);
						ScanWaitForRadioSettle();

						if (!_scanFreqIsBusy)	// if NOT busy then we have nothing to work with so lets keep scanning
						{
							ScanDisplayDecision(currNewFreq, $"{desiredSignalStrength:N0}dBFS detected but was {_scanCurrentdB:N0}dBFS after tuning", true);
							if (_scanSlowdownMs > 0)
							{
								ScanDisplayDecision(_controlInterface.Frequency, $"Pausing {_scanSlowdownMs}ms as set in Preferences", false);
								sig.WaitOne(_scanSlowdownMs);
							}
						}
						else // frequency is busy - if this is new find show it for dwell time else start dwelling again.
						{
							ScanDisplayDecision(currNewFreq, $"{_scanCurrentdB}dBFS tuned", true);
							foundFreq = true;
						}
					}
					catch (RowNotInTableException)
					{
						// A station row vanished from the table mid-scan, so the table is reloaded
						// and the loop retries.
						LoadScanFreqTable();
					}
					catch (ApplicationException e)
					{
						//We get this when the radio is not initially selected by the user.
						if (e.Message.Contains("no front end is connected"))
						{
							// This source cannot supply spectrum data, so the scan is stopped and
							// the loop exits without unmuting.
							scanButton.Checked = false;
							_scanCanScan = false;
							MessageBox.Show("You cannot scan that Source", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						}
						else
						{
							throw;
						}
						return;
					}
					catch (InvalidOperationException e)
					{
						LogError("An InvalidOperationException error occurred.  The error was: \n\r" + e.Message + "\n\r" + e.StackTrace.Trim(), MethodBase.GetCurrentMethod().Name);
					}
					catch
					{
					}
				}

				_scanBusyScanning = false;
				AudioUnmute();
			}
			catch (ObjectDisposedException)
			{
				LogError("An ObjectDisposedException error occurred.", MethodBase.GetCurrentMethod().Name);
			}
			catch (Exception e)
			{
				MessageBox.Show("An error occurred.  The error was: \n\r" + e.Message + "\n\r" + e.StackTrace.Trim(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void ScanWaitForRadioSettle()
		{
			_scanFreqIsBusy = false;

			// wait for the tuner to settle
			var settleCycles = _scanRadioSettleMs / 20;

			for (var x = 0; x < settleCycles; x++)
			{
				ScanCheckSignalStrength();
				if (_scanFreqIsBusy) break;
				PauseForBusyTest.WaitOne(20);
			}
		}

		private void ScanCheckSignalStrength()
		{
			try
			{
				var halfSpectrumData = Convert.ToInt64(_controlInterface.FilterBandwidth);
				var halfSpectrumWidth = Convert.ToInt64(_controlInterface.FilterBandwidth / 2);
				var halfBandwidthWidth = Convert.ToInt64(_scanHalfSpectrumSize);
				var freqTunedMinusFilter = _controlInterface.CenterFrequency - halfBandwidthWidth;
				// Index of the bin half a filter width below the tuned frequency, counted from the
				// low edge of the spectrum, which is the center minus half the tunable span.
				var halfBandwidthBelow = _controlInterface.Frequency - halfSpectrumWidth - freqTunedMinusFilter;
				var mySpectrumData = new float[_tunableBandwidth];
				_controlInterface.GetSpectrumSnapshot(mySpectrumData, 1, 0);

				_scanLastSigStrength = _scanCurrentdB = -1000;
				long halfBandwidthAbove;
				int desiredSignalStrength;

				var ptr = halfBandwidthBelow;

				// Scans FilterBandwidth − 1 bins upward for the peak. An index out of range
				// throws, is swallowed, and leaves the result at −1000 and busy false.
				for (halfBandwidthAbove = 1; halfBandwidthAbove < halfSpectrumData; halfBandwidthAbove++)
				{
					desiredSignalStrength = (int)mySpectrumData[ptr];
					if (desiredSignalStrength > _scanLastSigStrength)
					{
						_scanLastSigStrength = desiredSignalStrength;
					}
					ptr++;
				}

				// Busy only when the peak reaches the target. halfBandwidthAbove always finishes
				// no higher than halfSpectrumData when the loop completes.
				_scanFreqIsBusy = _scanLastSigStrength >= _scanTargetSigStrength && (halfBandwidthAbove <= halfSpectrumData); // range check avoids array errors later
				_scanCurrentdB = _scanLastSigStrength;
			}
			catch
			{
			}
		}

		private long ScanCalcSkipTargetFreq()
		{
			return _controlInterface.Frequency + _stepSize;
		}

		private bool ScanCanContinue()
		{
			// The scan stops when the button is released, the radio stops, or the form is closing.
			// All loops poll this.
			return scanButton.Checked && _controlInterface.IsPlaying && !_formClosing;
		}

		private void ScanBenchmarkTimerElapsed(object sender, ElapsedEventArgs e)
		{
			_benchmarkStopwatch.Stop();

			try
			{
				scanButton.Checked = false;
				// Stopped, not closed, so a later benchmark can start it again.
				_scanBenchmarkTimer.Enabled = false;
				_controlInterface.SquelchThreshold = _scanBenchmarkOrigSquelch;

				// Hertz covered: each full wrap counts as the whole range, plus the part of the
				// current pass.
				var totalFreqPerScan = _scanBenchmarkLoopCount * (_hiFreq - _lowFreq);
				var totalFreqLastScan = _controlInterface.Frequency - _lowFreq;
				// The whole elapsed time, in seconds with their fraction.
				var scannerTookSeconds = _benchmarkStopwatch.Elapsed.TotalSeconds;
				_scanBenchmarkTotalFreqsScanned = (long)((totalFreqPerScan+totalFreqLastScan) / scannerTookSeconds);
				_benchmarkStopwatch.Reset();

				// The clipboard is set once this handler, which runs on the panel's thread, has
				// shown its result.
				BeginInvoke(new Action(() =>
				{
					Clipboard.SetText(_scanBenchmarkTotalFreqsScanned.ToString(CultureInfo.InvariantCulture));
				}));
				MessageBox.Show($"{_scanBenchmarkTotalFreqsScanned:N0} Frequencies scanned per second", "Benchmark Results", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch
			{
			}
		}

		private void ScanSetFreq(long newFreq)
		{
			try
			{
				_controlInterface.SetFrequency(newFreq, true);
				// Arms the timer that suppresses re-entry into ProcessFreqChange, which the
				// frequency change would otherwise trigger.
				_resetPreventFreqChangeRecursion.Start();    //this prevents a possible recursion inside of ProcessFreqChange.  

				var loop = 1;
				do
				{
					Thread.Sleep(100);
					loop++;

					//Hang for about 5 secs then alert user
					if (loop >= 50)
					{
						_appInfo.Hide(this);
						MessageBox.Show(
							$"SDR# couldn't set the the radio to requested frequency {newFreq:N0}.  " +
							"Make sure that frequency is in the radio's acceptable range and that any database record for it is correct.",
							"Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
						break;
					}
				}
				while (_controlInterface.Frequency != newFreq);

				_appInfo.Hide(this);
			}
			catch (ObjectDisposedException)
			{
			}
			catch (Exception e)
			{
				var text = "An error occurred.  The error was: \n\r" + e.Message + "\n\r" + e.StackTrace.Trim();
				LogError(text, MethodInfo.GetCurrentMethod().Name);
				MessageBox.Show(text, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

        private void ScanButtonCheckedChanged(object sender, EventArgs e)
		{
			try
			{
				//Reset the scan state here so that, once stopped, switching tabs doesn't make the app think a scan
				//is still running and block editing of the scan groups
				_scanCanScan = scanButton.Checked;
				// Range, group, target and preferences are locked while scanning, because the
				// scanning thread reads them without synchronization.
				scanGroupPanel.Enabled = !_scanCanScan;
				scanFreqPanel.Enabled = !_scanCanScan;
				scanTargetPanel.Enabled = !_scanCanScan;
				menuPreferences.Enabled = !_scanCanScan;
				_scanIsScanningFreqRange = false;

				IsScanning = _scanCanScan;

				if (!_scanCanScan)
				{
					_scanBusyScanning = false;
					scanHoldButton.Checked = false;
					scanHoldButton.Enabled = false;
					// just some stopping and clean up if we stop the scan.
					_scanWatchdog.Stop();
					_scanCutoff.Stop();
					_scanBenchmarkTimer.Stop();
					_queueTimer.Stop();

					AudioUnmute();

					//No further data should be received b/c we stopped the timers above but if any still is in getFreq when we come here,
					//data can pile up b/c the dequeue timer is not running so lets dequeue the records if we stopped
					//so we aren't stuck with only a small piece of our log file on the next scan.
					try
					{
						// Flushes the queued log records now, because the dequeue timer has been
						// stopped.
						if (!_queueMgr.IsBusy) _queueMgr.RunWorkerAsync(_logFreqs);
					}
					catch
					{
						// It's possible that this fails while closing during the processing of save files.  This is known and
						// should not affect anything as it was closing at that state anyway.
					}

					// Restores the tuning settings that were replaced when the scan started, if a
					// start got as far as saving them.
					if (_tuningSaved)
					{
						_controlInterface.TuningLimit = _saveTuningLimit;
						_controlInterface.TuningStyle = _saveTuningStyle;
						_tuningSaved = false;
					}

					scanSkipButton.Enabled = _scanCanScan;
					scanLockOutButton.Enabled = _scanCanScan;
					scanFlagButton.Enabled = _scanCanScan;

					scanButton.Text = "Scan";
					FireScannerStateChangeEvent();

					if (ThemeIsDark) 
					{
						scanButton.BackColor = ThemeDarkColor;
					}
					else
					{
						scanButton.BackColor = ThemeLightColor;
					}
					return;
				}

				// Make sure we have a valid range when in user frequency mode
				if (scanFreqRB.Checked)
				{
					if (scanUpperFreqNud.Value < scanLowerFreqNud.Value)
					{
						scanButton.Checked = false;
						_scanCanScan = false;
						MessageBox.Show("Lower Frequency must be less than Upper Frequency",
							"Cannot Scan", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
					else
					{
						_queueTimer.Start();
					}
				}

				// The None group in the FreqMgr database has 1 entry with a invalid freq value to
				// ensure that the other SQL queries work, so ignore the None group.
				if (scanGroupRB.Checked)
				{
					var current = groupList.FindStringExact(NoneText, 0);
					if (groupList.SelectedIndex == current)
					{
						scanButton.Checked = false;
						_scanCanScan = false;
						MessageBox.Show("Select a Scan Group first", "Cannot Scan", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}

					// The table is also read from the scanning thread, so clearing it happens
					// under its lock.
					lock (_scanFreqTable)
					{
						_scanFreqTable.Rows.Clear();
                    }
                    LoadScanFreqTable();						

					//Only stay in scanner if we have something to scan for.
					lock (_scanFreqTable)
					{
						if (_scanFreqTable.Rows.Count == 0)
						{
							scanButton.Checked = false;
							_scanCanScan = false;
							MessageBox.Show("That group has no frequencies, or has no unlocked frequencies", "Cannot Scan", MessageBoxButtons.OK, MessageBoxIcon.Error);
							_dataSet = null;
							return;
						}
					}

					// Starts at −1 so that the first call to get the next station moves to index
					// 0.
					_scanFreqPtr = -1;  //to get this started as these are arrays
				}
				else
				{
					_scanIsScanningFreqRange = true;

					//Adjust the high and low parts of the range to account for the step size.
					if (_scanNormalizeFreqs)
					{
						// Widens the range outward to whole steps: the lower bound rounds down and
						// the upper bound rounds up.
						scanLowerFreqNud.Value = (decimal)(RoundDownFreq((double)scanLowerFreqNud.Value / _stepSize) * _stepSize);
						scanUpperFreqNud.Value = (decimal)(RoundUpFreq((double)scanUpperFreqNud.Value / _stepSize) * _stepSize);
					}

					_lowFreq = Convert.ToInt64(scanLowerFreqNud.Value);
					_hiFreq = Convert.ToInt64(scanUpperFreqNud.Value);
				}

				if (_scanEnableBenchmark)
				{
					if (MessageBox.Show("You have configured the scanner for benchmarking.  When you click the OK button the benchmark will run for 10 seconds and will then display the scanning speed.\n\r\n\rStop all unnecessary processes on your computer before starting the benchmark.",
										"Benchmark Is Enabled", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.Cancel)
					{
						scanButton.Checked = false;
						return;
					}
					else
					{
						// The user's squelch is saved before it is raised, and restored afterwards.
						_scanBenchmarkOrigSquelch = _controlInterface.SquelchThreshold;
						_controlInterface.SquelchThreshold = 100;

						scanFreqRB.Checked = true;
						//Set up for a really long scan so enough data is available
						scanLowerFreqNud.Value = 55000000;
						scanUpperFreqNud.Value = 2200000000;

						_lowFreq = Convert.ToInt64(scanLowerFreqNud.Value);
						_hiFreq = Convert.ToInt64(scanUpperFreqNud.Value);
						targetDb.Value = 0;

						_controlInterface.Perform();	// Reset Squelch Ctrl

						Refresh();
					}
				}

				//Start the dequeue (frequency operations log) timer
				_queueTimer.Enabled = true;
				FireScannerStateChangeEvent();

				if (!_controlInterface.IsPlaying)
				{
					_controlInterface.StartRadio();
					// Gives the radio a second to start streaming before spectrum reads and tuning
					// begin.
					Thread.Sleep(1000);
				}

				_saveTuningLimit = _controlInterface.TuningLimit;
				// Free tuning with a small limit lets SetFrequency move the tuned frequency within
				// the span without forcing the center to move.
				_controlInterface.TuningLimit = (float)0.5;		//This does not need to be settable
				_saveTuningStyle = _controlInterface.TuningStyle;
				_controlInterface.TuningStyle = TuningStyle.Free;
				_tuningSaved = true;

				// Jump to the low frequency when in range mode
				if (scanFreqRB.Checked)
				{
					ScanSetFreq(_lowFreq);
				}

				scanButton.Text = "Stop";

				scanHoldButton.Enabled = _scanCanScan;
				scanSkipButton.Enabled = _scanCanScan;
				scanLockOutButton.Enabled = _scanCanScan;
				scanFlagButton.Enabled = _scanCanScan;

				if (!ThemeIsDark) { scanButton.BackColor = ThemeGrayColor; }

                //Resolve these values here as close to the start as possible to save repeated evaluation inside scanning methods
                _tunableBandwidth = _controlInterface.TunableBandwidth;
                // These must be set before ScanLauncher starts, because every spectrum index
                // calculation uses them.
                _scanHalfSpectrumSize = _tunableBandwidth / 2;
                _scanResolutionScale = (float)_controlInterface.FFTResolution / _tunableBandwidth;
                _scanSpectrumHiResBins = new byte[_tunableBandwidth];
                // Hi-res allocates the larger of FFT size and span, and low-res the smaller,
                // matching the array lengths chosen at line 315.
                _scanSpectrumBins = _scanHiRes ? new float[Math.Max(_controlInterface.FFTResolution, _tunableBandwidth)] : new float[Math.Min(_controlInterface.FFTResolution, _tunableBandwidth)];

				if (_scanEnableBenchmark)
				{
					_scanBenchmarkLoopCount = 0;
					_scanBenchmarkFreqCount = 0;
					_scanBenchmarkTimer.Start();
					_benchmarkStopwatch.Start();
				}

				//  starts scanning - a start quickly followed by a stop could otherwise cause a recursion,
				//		so we need to add a double check here:
				_scanCanScan = true;

				// The scan loop runs off the UI thread. UI work inside it goes through Invoke.
				Task.Run(() => ScanLauncher());
			}
			catch (Exception ex)
			{
				LogError("An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(), MethodBase.GetCurrentMethod().Name);
			}
		}

		private void FireScannerStateChangeEvent()
		{
			if (ScannerStateChanged == null) return;

			_scannerStateChangedEventArgs = new ScannerStateChangedEventArgs
			{
				IsScanning = _scanCanScan
			};

			ScannerStateChanged(this, _scannerStateChangedEventArgs);
		}

		private void AudioMute()
		{
			if (!_scanEnableAudioMute) return;

			_controlInterface.AudioIsMuted = true;
			Application.DoEvents();
		}

		private void AudioUnmute()
		{
			if (!_scanEnableAudioMute) return;

			_controlInterface.AudioIsMuted = false;
			Application.DoEvents();
		}
		#endregion
	}
}
