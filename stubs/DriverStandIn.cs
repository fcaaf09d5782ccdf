// Stand-in for the 546XX oscilloscope's IVI-COM driver, the IVI shared components and VISA-COM,
// which drive a device and are not here. It holds only the members the program calls and only
// simulates: no resource is ever opened, so Initialize succeeds only with Simulate=true.
using System;
using System.Collections.Generic;
using Ivi.Driver.Interop;
using Ivi.Visa.Interop;

namespace Ivi.Driver.Interop
{
	public interface IIviDriverUtility
	{
		void Reset();
		void ErrorQuery(ref int errorCode, ref string errorMessage);
	}

	public interface IIviDriver
	{
		IIviDriverUtility Utility { get; }
	}
}

namespace Ivi.Visa.Interop
{
	public interface IFormattedIO488
	{
		void WriteString(string data, bool flushAndEnd);
		string ReadString();
	}
}

namespace Agilent.Agilent546XX.Interop
{
	public enum Agilent546XXTimeOutEnum { Agilent546XXOneMinuteMaxTimeOut }

	public interface IAgilent546XXMeasurement
	{
		void ReadWaveform(Agilent546XXTimeOutEnum maxTime, ref double[] waveformArray, ref double xIncrement, ref double xOrigin);
	}

	public interface IAgilent546XX
	{
		IDictionary<string, IAgilent546XXMeasurement> Measurements { get; }
	}

	// The driver serves its own Identity, System, DriverOperation and Utility parts.
	public class Agilent546XX : IIviDriver, IAgilent546XX, IIviDriverUtility, IAgilent546XXMeasurement
	{
		public Agilent546XX Identity => this;
		public Agilent546XX System => this;
		public Agilent546XX DriverOperation => this;
		public IIviDriverUtility Utility => this;
		public IDictionary<string, IAgilent546XXMeasurement> Measurements =>
			new Dictionary<string, IAgilent546XXMeasurement> { { "UserChannel1", this } };

		public bool Initialized { get; private set; }
		public bool Simulate { get; private set; }

		public string Identifier => "Agilent546XX";
		public string Revision => "0.1 (stand-in)";
		public string Description => "Simulated 546XX oscilloscope driver";
		public string InstrumentModel => IfInitialized("546XX (simulated)");
		public string InstrumentFirmwareRevision => IfInitialized("simulated");
		public string SerialNumber => IfInitialized("simulated");
		/// <summary>
		/// The real driver returns the open VISA formatted-I/O session here, while this stub has no
		/// session and throws on every access.
		/// </summary>
		public IFormattedIO488 IO => throw new InvalidOperationException("No instrument session: the simulated driver opens none.");

		public void Initialize(string resourceName, bool idQuery, bool reset, string optionString)
		{
			bool simulate = false;
			foreach(string pair in optionString.Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] parts = pair.Split('=');
				if(parts.Length != 2)
					throw new ArgumentException("Malformed option: " + pair);
				bool value = bool.Parse(parts[1].Trim());
				if(parts[0].Trim() == "Simulate")
					simulate = value;
			}
			if(!simulate)
				throw new InvalidOperationException("Cannot open " + resourceName + ": no VISA or GPIB instrument on this machine.");
			Simulate = Initialized = true;
		}

		public void Close() => Initialized = false;

		void IIviDriverUtility.Reset() => IfInitialized();

		void IIviDriverUtility.ErrorQuery(ref int errorCode, ref string errorMessage)
		{
			IfInitialized();
			errorCode = 0;
			errorMessage = "No error";
		}

		/// <summary>
		/// The real driver reads a trace from the scope, while this stub ignores maxTime and gives
		/// one 100-point sine cycle with xIncrement and xOrigin both zero.
		/// </summary>
		void IAgilent546XXMeasurement.ReadWaveform(Agilent546XXTimeOutEnum maxTime, ref double[] waveformArray, ref double xIncrement, ref double xOrigin)
		{
			IfInitialized();
			waveformArray = new double[100];
			for(int i = 0;  i < waveformArray.Length;  i++)
				waveformArray[i] = Math.Sin(2 * Math.PI * i / waveformArray.Length);
			xIncrement = xOrigin = 0;
		}

		string IfInitialized(string value = null)
		{
			if(!Initialized)
				throw new InvalidOperationException("The driver is not initialized.");
			return value;
		}
	}
}
