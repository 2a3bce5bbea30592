using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

// Plays the engine's part: keys from standard input (w a s d, space), one a frame, about 30 frames a second.
BlockingCollection<char> keys = new BlockingCollection<char>();
new Thread(() => {
	int c;
	while ((c = System.Console.Read()) >= 0) keys.Add((char)c);
	keys.CompleteAdding();
}) { IsBackground = true }.Start();

MainScene.Load();
Stopwatch clock = Stopwatch.StartNew();
double last = 0;
string shown = null;
while (!keys.IsCompleted)
{
	Thread.Sleep(33);
	keys.TryTake(out char key);
	double now = clock.Elapsed.TotalSeconds;
	Application.Frame((float)(now - last), (KeyCode)key);
	last = now;
	string view = MainScene.View();
	if (view != shown) System.Console.WriteLine(shown = view);
}
