using System;
using System.Threading;
using System.Media;

namespace SoundQueue
{
	public class SoundQueue
	{
		
		private Thread t;
		/// <summary>
		/// Static, so every SoundQueue instance shares one pending list. It is only used under its
		/// own lock, as the players take files from it while others are queued.
		/// </summary>
		private static FiFo<String> files = new FiFo<String>();
		/// <summary>
		/// Whether t still takes files from the list. Set under the lock on files, so a file queued
		/// as the player finds the list empty starts a new one.
		/// </summary>
		private bool playing;
		public SoundQueue()
		{
			t = new Thread(runQueue);
		}
		public void enQueue(string file)
		{
			lock (files)
			{
				files.add(file);
				if (t.ThreadState == ThreadState.Unstarted)
				{
					t.Start();
				}else if (!playing)
				{
					t = new Thread(runQueue);
					t.Start();
				}
				playing = true;
			}
		}
		private void runQueue()
		{
			SoundPlayer player = new SoundPlayer();
			while(true)
			{
				string file;
				lock (files)
				{
					playing = files.Count > 0;
					if (!playing)
					{
						break;
					}
					file = files.get();
				}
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
			if (t.IsAlive)
			{
				t.Abort();
			}
			lock (files)
			{
				files.clear();
				playing = false;
			}
		}
	}
}
