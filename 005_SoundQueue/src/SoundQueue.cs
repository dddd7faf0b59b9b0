using System;
using System.Threading;
using System.Media;

namespace SoundQueue
{
	public class SoundQueue
	{
		
		private Thread t;
		/// <summary>
		/// Static, so every SoundQueue instance shares one pending list.
		/// </summary>
		private static FiFo<String> files = new FiFo<String>();
		public SoundQueue()
		{
			t = new Thread(runQueue);
		}
		public void enQueue(string file)
		{
			files.add(file);
			if (t.ThreadState == ThreadState.Unstarted)
			{
				t.Start();
			}else if (t.ThreadState == ThreadState.Stopped)
			{
				t = new Thread(runQueue);
				t.Start();
			}
		}
		private static void runQueue()
		{
			SoundPlayer player = new SoundPlayer();
			while(files.Count >0)
			{
				string file = files.get();
				player.SoundLocation = file;
				// Errors are swallowed so one unplayable file doesn't stop the remaining ones.
				try
				{
					player.PlaySync();
				}
				catch(Exception)
				{
				}
			}
		}
		public void cancelAll()
		{
			if (t.ThreadState== ThreadState.Running)
			{
				t.Abort();
				files.clear();
			}
		}
	}
}
