using System;

namespace CryptZip.TimeManagement
{
	///
	///This class handles Time management.
	///
	public class TimeManagement
	{
		private long _StartingTick = 0;
		private long _FinalTick = 0;
		private long _NumberOfTicks = 0;

		public TimeManagement(int HoursToWaitFor, int MinutesToWaitFor, int SecondsToWaitFor)
		{
			//now set the tick count
			//1 tick = 1/10000000 seconds
			long NumberOfSecondsToWaitFor = (3600 * HoursToWaitFor) + (60 * MinutesToWaitFor) + SecondsToWaitFor;

			_NumberOfTicks = NumberOfSecondsToWaitFor * 10000000;
		}

		///
		///This method starts ticking.
		///
		public void StartTicking()
		{
			_StartingTick = DateTime.Now.Ticks;
	
			_FinalTick = _StartingTick + _NumberOfTicks;
		}

		///
		///This method checks to see if time is up.
		///
		///Returns true if so,  and false otherwise
		///
		public bool TimeIsUp
		{
			get
			{
				//now check to see if we should be stopping
				return DateTime.Now.Ticks > _FinalTick;
			}
		}
	}
}
