/*
 * Talks to an oscilloscope through an IVI driver and prints what it reads to the console. It
 * prints the driver's identity, initializes a GPIB resource with simulation switched on, and
 * prints the instrument's identity. It then resets the instrument, reads one channel's waveform
 * and prints its first points, and finally drains the instrument's error queue. Instrument queries
 * only work after Initialize. An exception anywhere in that sequence is printed and skips the
 * remaining steps, but the driver is still closed.
 */
using System;
using Agilent.Agilent546XX.Interop;
using Ivi.Driver.Interop;

namespace AgilentIviDriver
{
	class AgilentDriverDemo
	{
		///
		/// The main entry point for the application.
		///
		[STAThread]
		static void Main(string[] args)
		{
			Agilent546XX driver = new Agilent546XX();
			try
			{
				//  Identify driver
				Console.Write("Identifier:  " + driver.Identity.Identifier);
				Console.WriteLine("  Revision: " + driver.Identity.Revision);
				Console.WriteLine("Description: "+driver.Identity.Description);

				//  Initialize driver
				driver.Initialize("GPIB0::7::INSTR", false, false, "QueryInstrStatus=true,Simulate=true");

				//  Identify instrument
				Console.Write("InstrumentModel: "+driver.Identity.InstrumentModel);
				Console.Write("  FirmwareRevision: "+driver.Identity.InstrumentFirmwareRevision);
				Console.WriteLine("  Serial#: "+driver.System.SerialNumber);

				// Reset instrument
				driver.Utility.Reset();

				// Show data
				AgilentScopeReadWfm(driver, "UserChannel1");

				// Simulation not supported
				if(driver.DriverOperation.Simulate == false)
				{
					// Query installed options ///////////////////
					Ivi.Visa.Interop.IFormattedIO488 ioObj = driver.System.IO;
					// The option query is sent as raw text through the driver's formatted I/O
					// object; with Simulate=true in the Initialize options, this branch is
					// skipped.
					ioObj.WriteString("*OPT?", true);

					Console.WriteLine();
					Console.WriteLine("*OPT? = " + ioObj.ReadString());
				}

				//  Show all accumulated instrument errors
				ReadInstrumentErrors(driver);
			}
			catch(Exception ex)
			{ 
				Console.WriteLine("\nException Error:\n  " + ex.Message);
			}

			//  Close driver
			if(driver.Initialized == true)
			{
				// Close is guarded by Initialized, so a failure in or before Initialize does not
				// lead to closing a session that never opened.
				Console.WriteLine("\nClosing initialized driver...");
				driver.Close();
			}

			Console.Write("\nDone - Press Enter to Exit ");
			Console.ReadLine();

		}

		static void
		ReadInstrumentErrors(IIviDriver IviDrvr)
		{
			// The nonzero starting value forces at least one ErrorQuery; the loop ends after
			// printing the entry with code 0.
			int errNum = 999;
			string errMsg = null;

			Console.WriteLine();
			while(errNum != 0)
			{
				IviDrvr.Utility.ErrorQuery(ref errNum, ref errMsg);
				Console.WriteLine("ErrorQuery: {0}, {1}", errNum, errMsg);
			}
		}

		static void
		AgilentScopeReadWfm( 
			IAgilent546XX pScope,
			string measSource
		)
		{
			const Int32 bufSize = 1000;
			Double[] arrayData = new Double[bufSize];
			Double xInc = 0.0, xOrg = 0.0;
			IAgilent546XXMeasurement pMeas = pScope.Measurements[measSource];

			Console.WriteLine();
			Console.WriteLine("Reading Waveform...");
			// The array is passed by ref, so the driver may return a different array, and Length
			// reports the returned count rather than necessarily 1000.
			pMeas.ReadWaveform(Agilent546XXTimeOutEnum.Agilent546XXOneMinuteMaxTimeOut, ref arrayData, ref xInc, ref xOrg);
			Console.WriteLine("Data points read: {0}", arrayData.Length);

			Console.Write("First 4 points:  ");
			// Only indices 0 to 3 are printed; fewer points print fewer values.
			for(int i = 0;  i < arrayData.Length;  i++)
			{
				if(i < 4)
					Console.Write("{0}  ", arrayData[i]);
			}
			Console.WriteLine();
		}
	}
}
