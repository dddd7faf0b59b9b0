// Stand-in for the flight simulator and its SimConnect library, a host this machine lacks. It has
// only the members the in-sim module calls, and plays the simulator from the flight file that the
// environment variable SIMCONNECT_FLIGHT names (README.md tells its lines); without one, no
// simulator runs. What the simulator would show or do is written to standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Microsoft.FlightSimulator.SimConnect
{
    public enum SIMCONNECT_DATATYPE { INT32, FLOAT64, STRING256 }
    public enum SIMCONNECT_SIMOBJECT_TYPE { USER }
    public enum SIMCONNECT_TEXT_TYPE { PRINT_RED }
    public enum SIMCONNECT_EVENT_FLAG { GROUPID_IS_PRIORITY }

    public class SIMCONNECT_RECV { }
    public class SIMCONNECT_RECV_OPEN : SIMCONNECT_RECV { }
    public class SIMCONNECT_RECV_EXCEPTION : SIMCONNECT_RECV { public uint dwException; }
    public class SIMCONNECT_RECV_EVENT : SIMCONNECT_RECV { public uint uEventID; public uint dwData; }
    public class SIMCONNECT_RECV_SIMOBJECT_DATA_BYTYPE : SIMCONNECT_RECV { public uint dwRequestID; public object[] dwData; }

    public class SimConnect : IDisposable
    {
        public const uint SIMCONNECT_UNUSED = 0xFFFFFFFF;
        public const uint SIMCONNECT_OBJECT_ID_USER = 0;

        public delegate void RecvOpenEventHandler(SimConnect sender, SIMCONNECT_RECV_OPEN data);
        public delegate void RecvQuitEventHandler(SimConnect sender, SIMCONNECT_RECV data);
        public delegate void RecvExceptionEventHandler(SimConnect sender, SIMCONNECT_RECV_EXCEPTION data);
        public delegate void RecvEventEventHandler(SimConnect sender, SIMCONNECT_RECV_EVENT data);
        public delegate void RecvSimobjectDataBytypeEventHandler(SimConnect sender, SIMCONNECT_RECV_SIMOBJECT_DATA_BYTYPE data);

        public event RecvOpenEventHandler OnRecvOpen;
        public event RecvQuitEventHandler OnRecvQuit;
        public event RecvExceptionEventHandler OnRecvException;
        public event RecvEventEventHandler OnRecvEvent;
        public event RecvSimobjectDataBytypeEventHandler OnRecvSimobjectDataBytype;

        private class MenuItem
        {
            public uint Parent, EventId, Data;
            public string Text;
        }

        private static readonly MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);

        private readonly Control window;
        private readonly IntPtr hWnd;
        private readonly int userEvent;
        private readonly StreamReader flight;
        private readonly Queue<Action> messages = new Queue<Action>();
        private readonly List<MenuItem> menu = new List<MenuItem>();
        private readonly Dictionary<string, uint> systemEvents = new Dictionary<string, uint>();
        private readonly Dictionary<uint, string> simEvents = new Dictionary<uint, string>();
        private readonly Dictionary<uint, List<KeyValuePair<string, SIMCONNECT_DATATYPE>>> definitions = new Dictionary<uint, List<KeyValuePair<string, SIMCONNECT_DATATYPE>>>();
        private readonly Dictionary<uint, Type> structs = new Dictionary<uint, Type>();
        private readonly Dictionary<string, string> sample = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private bool closed;

        /// <summary>
        /// The library connects to a running simulator and throws a COMException when none is
        /// there; this stub treats the flight file named by SIMCONNECT_FLIGHT as the simulator, and
        /// ignores szName, hEventHandle and ConfigIndex.
        /// </summary>
        public SimConnect(string szName, IntPtr hWnd, uint UserEventWin32, WaitHandle hEventHandle, uint ConfigIndex)
        {
            string file = Environment.GetEnvironmentVariable("SIMCONNECT_FLIGHT");
            if (string.IsNullOrEmpty(file))
                throw new COMException("No simulator is running.");
            flight = new StreamReader(file);
            window = Control.FromHandle(hWnd);
            this.hWnd = hWnd;
            userEvent = (int)UserEventWin32;
            post(() => OnRecvOpen?.Invoke(this, new SIMCONNECT_RECV_OPEN()));
        }

        private static uint id(Enum value)
        {
            return Convert.ToUInt32(value);
        }

        /// <summary>
        /// Queues a message and announces it as the library does: the user window message, sent to
        /// the window on its own thread, whose handler then calls ReceiveMessage.
        /// </summary>
        private void post(Action message)
        {
            lock (messages)
            {
                if (closed)
                    return;
                messages.Enqueue(message);
            }
            window.BeginInvoke(new MethodInvoker(() =>
                wndProc.Invoke(window, new object[] { Message.Create(hWnd, userEvent, IntPtr.Zero, IntPtr.Zero) })));
        }

        public void ReceiveMessage()
        {
            Action message;
            lock (messages)
            {
                if (messages.Count == 0)
                    return;
                message = messages.Dequeue();
            }
            message();
        }

        public void Dispose()
        {
            lock (messages)
            {
                closed = true;
                messages.Clear();
                flight.Dispose();
            }
        }

        /// <summary>
        /// UnitsName, fEpsilon and DatumID are ignored here: the library converts each value into
        /// UnitsName, while this stub hands on the flight file's number as written.
        /// </summary>
        public void AddToDataDefinition(Enum DefineID, string DatumName, string UnitsName, SIMCONNECT_DATATYPE DatumType, float fEpsilon, uint DatumID)
        {
            List<KeyValuePair<string, SIMCONNECT_DATATYPE>> definition;
            if (!definitions.TryGetValue(id(DefineID), out definition))
                definitions[id(DefineID)] = definition = new List<KeyValuePair<string, SIMCONNECT_DATATYPE>>();
            definition.Add(new KeyValuePair<string, SIMCONNECT_DATATYPE>(DatumName, DatumType));
        }

        public void RegisterDataDefineStruct<T>(Enum dwID)
        {
            structs[id(dwID)] = typeof(T);
        }

        public void SubscribeToSystemEvent(Enum EventID, string SystemEventName)
        {
            systemEvents[SystemEventName] = id(EventID);
        }

        public void MapClientEventToSimEvent(Enum EventID, string EventName)
        {
            simEvents[id(EventID)] = EventName;
        }

        /// <summary>
        /// Only prints the mapped name and ignores ObjectID, dwData and GroupID; the simulator
        /// would act on the event, but here no later sample changes unless the flight file says so.
        /// </summary>
        public void TransmitClientEvent(uint ObjectID, Enum EventID, uint dwData, Enum GroupID, SIMCONNECT_EVENT_FLAG Flags)
        {
            Console.WriteLine("event: " + simEvents[id(EventID)]);
        }

        /// <summary>
        /// Prints the text at once and ignores fTimeSeconds, where the simulator shows it on screen
        /// for that many seconds.
        /// </summary>
        public void Text(SIMCONNECT_TEXT_TYPE type, float fTimeSeconds, Enum EventID, string pDataSet)
        {
            Console.WriteLine("text: " + pDataSet);
        }

        /// <summary>
        /// Menu items exist only in this list and on standard output; a click comes only from a
        /// menu line in the flight file, matched by its text.
        /// </summary>
        public void MenuAddItem(string szMenuItem, Enum MenuEventID, uint dwData)
        {
            addMenu(SIMCONNECT_UNUSED, szMenuItem, id(MenuEventID), dwData);
        }

        public void MenuAddSubItem(Enum MenuEventID, string szMenuItem, Enum SubMenuEventID, uint dwData)
        {
            addMenu(id(MenuEventID), szMenuItem, id(SubMenuEventID), dwData);
        }

        private void addMenu(uint parent, string text, uint eventId, uint data)
        {
            menu.Add(new MenuItem { Parent = parent, Text = text, EventId = eventId, Data = data });
            Console.WriteLine("menu add: " + text);
        }

        /// <summary>
        /// Removes the first sub-item of the menu that has that event id.
        /// </summary>
        public void MenuDeleteSubItem(Enum MenuEventID, Enum SubMenuEventID)
        {
            int index = menu.FindIndex(item => item.Parent == id(MenuEventID) && item.EventId == id(SubMenuEventID));
            if (index >= 0)
            {
                Console.WriteLine("menu delete: " + menu[index].Text);
                menu.RemoveAt(index);
            }
        }

        /// <summary>
        /// Moves the flight file on to its next sample: the lines before it are delivered first, in
        /// order, then the sample itself. The end of the file quits the simulator.
        /// </summary>
        public void RequestDataOnSimObjectType(Enum RequestID, Enum DefineID, uint dwRadiusMeters, SIMCONNECT_SIMOBJECT_TYPE type)
        {
            // The library answers a request with the aircraft's current state; this stub steps
            // through the file instead, so a field keeps the value of the last sample line that
            // named it and reads zero or empty until one does.
            lock (messages)
            {
                string line;
                while ((line = flight.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0 || line.StartsWith("#"))
                        continue;
                    int space = line.IndexOf(' ');
                    string verb = space < 0 ? line : line.Substring(0, space);
                    string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
                    switch (verb)
                    {
                        case "sample":
                            foreach (string pair in arg.Split(';'))
                            {
                                int equals = pair.IndexOf('=');
                                if (equals > 0)
                                    sample[pair.Substring(0, equals).Trim()] = pair.Substring(equals + 1).Trim();
                            }
                            SIMCONNECT_RECV_SIMOBJECT_DATA_BYTYPE data = new SIMCONNECT_RECV_SIMOBJECT_DATA_BYTYPE
                            {
                                dwRequestID = id(RequestID),
                                dwData = new object[] { fill(id(DefineID)) }
                            };
                            post(() => OnRecvSimobjectDataBytype?.Invoke(this, data));
                            return;
                        case "menu":
                            post(() => pick(arg));
                            break;
                        case "pause":
                            systemEvent("Sim", 0);
                            break;
                        case "resume":
                            systemEvent("Sim", 1);
                            break;
                        case "crash":
                            systemEvent("Crashed", 0);
                            break;
                        case "exception":
                            uint exception = uint.Parse(arg, CultureInfo.InvariantCulture);
                            post(() => OnRecvException?.Invoke(this, new SIMCONNECT_RECV_EXCEPTION { dwException = exception }));
                            break;
                        case "quit":
                            post(() => OnRecvQuit?.Invoke(this, new SIMCONNECT_RECV()));
                            break;
                        default:
                            Console.WriteLine("unknown flight file line: " + line);
                            break;
                    }
                }
                post(() => OnRecvQuit?.Invoke(this, new SIMCONNECT_RECV()));
            }
        }

        private void systemEvent(string name, uint data)
        {
            uint eventId;
            if (systemEvents.TryGetValue(name, out eventId))
                post(() => raiseEvent(eventId, data));
        }

        private void raiseEvent(uint eventId, uint data)
        {
            OnRecvEvent?.Invoke(this, new SIMCONNECT_RECV_EVENT { uEventID = eventId, dwData = data });
        }

        /// <summary>
        /// A click on the menu item with that text, if the menu has one now.
        /// </summary>
        private void pick(string text)
        {
            MenuItem item = menu.Find(m => m.Text == text);
            if (item == null)
                Console.WriteLine("menu item not found: " + text);
            else
                raiseEvent(item.EventId, item.Data);
        }

        /// <summary>
        /// Lays out the sample's values in definition order, as the library sends them, and reads
        /// them into the registered struct.
        /// </summary>
        private object fill(uint defineId)
        {
            MemoryStream bytes = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(bytes);
            foreach (KeyValuePair<string, SIMCONNECT_DATATYPE> datum in definitions[defineId])
            {
                string value;
                sample.TryGetValue(datum.Key, out value);
                switch (datum.Value)
                {
                    case SIMCONNECT_DATATYPE.STRING256:
                        byte[] text = new byte[256];
                        byte[] given = Encoding.Default.GetBytes(value ?? "");
                        Array.Copy(given, text, Math.Min(given.Length, 255));
                        writer.Write(text);
                        break;
                    case SIMCONNECT_DATATYPE.FLOAT64:
                        writer.Write(double.Parse(value ?? "0", CultureInfo.InvariantCulture));
                        break;
                    case SIMCONNECT_DATATYPE.INT32:
                        writer.Write(int.Parse(value ?? "0", CultureInfo.InvariantCulture));
                        break;
                }
            }
            GCHandle handle = GCHandle.Alloc(bytes.ToArray(), GCHandleType.Pinned);
            try
            {
                return Marshal.PtrToStructure(handle.AddrOfPinnedObject(), structs[defineId]);
            }
            finally
            {
                handle.Free();
            }
        }
    }
}
