/*
 * Connects to the flight simulator through SimConnect when the form loads, registers one
 * flight-data definition plus system events, and adds a sim menu with one start item per loaded
 * crew. Once the connection reports open, a background thread asks for the user aircraft's data
 * every three seconds. Replies come back as window messages, and DefWndProc turns them into
 * handler calls on the UI thread. Choosing a crew creates an FSFlight that is fed each sample
 * until it reports finished, the aircraft leaves the demo area, it crashes or the user ends it.
 * Pause and resume are tracked, and a resumed flight ends if the aircraft's state changed while
 * paused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.FlightSimulator.SimConnect;
using System.Threading;

namespace fscabincrewmodule
{
    /// <summary>
    /// Starts minimized and out of the taskbar; its window handle is where SimConnect posts its
    /// notifications.
    /// </summary>
    public class main : Form
    {
        const string versionNumber = "1.0";
        // User-defined win32 event
        const int WM_USER_SIMCONNECT = 0x0402;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Polling thread created in simconnect_OnRecvOpen and aborted when the sim quits.
        /// </summary>
        private Thread statusReader = null;
        /// <summary>
        /// Latest sample taken while not paused; posarEstatInicial reads it to decide which
        /// switches to send, and a pause copies it to trackBeforeStop.
        /// </summary>
        private FlightData lastTrack = new FlightData();
        /// <summary>
        /// Copy of lastTrack taken when the sim pauses during a flight, compared with the first
        /// sample after resuming.
        /// </summary>
        private FlightData trackBeforeStop = new FlightData();
        /// <summary>
        /// Static because the static getData reads it from the polling thread; closeConnection sets
        /// it to null, which ends that loop on its next pass.
        /// </summary>
        private static SimConnect simconnect = null;
        /// <summary>
        /// Null whenever no flight is running.
        /// </summary>
        private FSFlight flight = null;
        /// <summary>
        /// A crew's position in this list equals the data value of its start menu item, so
        /// startFlight can index with it directly.
        /// </summary>
        private List<FSCabinCrewCore.Crew> crews;
        private bool paused = false;
        private bool started = false;
        /// <summary>
        /// Set on resume so that the next sample is compared with trackBeforeStop instead of being
        /// processed.
        /// </summary>
        private bool justRestarted = false;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(604, 431);
            this.Name = "main";
            this.ShowInTaskbar = false;
            this.Text = "Fs Cabin Crew Module";
            this.WindowState = FormWindowState.Minimized;

            this.Load += new System.EventHandler(this.Form1_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Each WM_USER_SIMCONNECT message makes ReceiveMessage dispatch the waiting SimConnect
        /// messages to the handlers registered in initDataRequest, on this UI thread. Any exception
        /// thrown there, including one from a handler, exits the application; all other messages
        /// take the base path.
        /// </summary>
        protected override void DefWndProc(ref Message m)
        {
            if (m.Msg == WM_USER_SIMCONNECT)
            {
                if (simconnect != null)
                {
                    try
                    {
                        simconnect.ReceiveMessage();
                    }
                    catch (Exception)
                    {
                        System.Windows.Forms.Application.Exit();
                    }
                }
            }
            else
            {
                base.DefWndProc(ref m);
            }
        }


        /// <summary>
        /// Nulling after Dispose makes later calls do nothing and lets getData stop at its next
        /// null check.
        /// </summary>
        private void closeConnection()
        {
            if (simconnect != null)
            {
                // Dispose serves the same purpose as SimConnect_Close()
                simconnect.Dispose();
                simconnect = null;
            }
        }

        /// <summary>
        /// These values serve as client IDs for subscribed system events, menu items and mapped sim
        /// events; simconnect_OnRecvEvent switches on them.
        /// </summary>
        enum EVENTS
        {
            CRASHED = 0,
            PAUSE = 1,
            SIM = 2,
            MAIN_MENU,
            MENU_START_FLIGHT,
            MENU_END_FLIGHT,
            MENU_CAPTAIN,
            MENU_CAPTAIN_ANN_FP,
            MENU_CAPTAIN_ANN_TURBULENCE,
            PARKING_BRAKES_ON,
            SEAT_BELT_ON
        }

        /// <summary>
        /// Only REQUEST_1 is handled in the data callback; REQUEST_TEXT is the ID passed when text
        /// is shown in the sim.
        /// </summary>
        enum DATA_REQUESTS
        {
            REQUEST_1,
            REQUEST_DIALEG,
            REQUEST_TEXT,
            REQUEST_AIPORTS
        };


        /// <summary>
        /// The single data definition; the order of the AddToDataDefinition calls must match the
        /// FlightData layout registered for it.
        /// </summary>
        enum DEFINITIONS
        {
            DadesVol
        }

        /// <summary>
        /// Group passed with GROUPID_IS_PRIORITY when posarEstatInicial transmits events.
        /// </summary>
        enum GROUP
        {
            ID_PRIORITY_STANDARD = 1900000000,
        };

        // Set up all the SimConnect related data definitions and event handlers
        private void initDataRequest()
        {
            // A COMException is shown in a message box, and registration stops at the failing
            // call, so later definitions and subscriptions are not made.
            try
            {
                // listen to connect and quit msgs
                simconnect.OnRecvOpen += new SimConnect.RecvOpenEventHandler(simconnect_OnRecvOpen);
                simconnect.OnRecvQuit += new SimConnect.RecvQuitEventHandler(simconnect_OnRecvQuit);
                

                // listen to exceptions
                simconnect.OnRecvException += new SimConnect.RecvExceptionEventHandler(simconnect_OnRecvException);

                //CAMP			NOM							UNITATS		Tipus				Precisió		
                simconnect.AddToDataDefinition(DEFINITIONS.DadesVol, "Title", null, SIMCONNECT_DATATYPE.STRING256, 0.0f, SimConnect.SIMCONNECT_UNUSED);
                simconnect.AddToDataDefinition(DEFINITIONS.DadesVol, "Plane Latitude", "degrees", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
                simconnect.AddToDataDefinition(DEFINITIONS.DadesVol, "Plane Longitude", "degrees", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
                simconnect.AddToDataDefinition(DEFINITIONS.DadesVol, "Plane Altitude", "feet", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
                simconnect.AddToDataDefinition(DEFINITIONS.DadesVol, "Ground Velocity", "knots", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
                simconnect.AddToDataDefinition(DEFINITIONS.DadesVol, "PLANE HEADING DEGREES MAGNETIC", "radians", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
                // Parking brake, seat belts and on-ground arrive as INT32 and are compared in
                // calAnular and tested in posarEstatInicial.
                simconnect.AddToDataDefinition(DEFINITIONS.DadesVol, "Brake Parking Position", "position", SIMCONNECT_DATATYPE.INT32, 0.0f, SimConnect.SIMCONNECT_UNUSED);
                simconnect.AddToDataDefinition(DEFINITIONS.DadesVol, "CABIN SEATBELTS ALERT SWITCH", "position", SIMCONNECT_DATATYPE.INT32, 0.0f, SimConnect.SIMCONNECT_UNUSED);
                simconnect.AddToDataDefinition(DEFINITIONS.DadesVol, "SIM ON GROUND", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, SimConnect.SIMCONNECT_UNUSED);
                // Registered after every field has been added to the definition.
                simconnect.RegisterDataDefineStruct<FlightData>(DEFINITIONS.DadesVol);

                simconnect.OnRecvSimobjectDataBytype += new SimConnect.RecvSimobjectDataBytypeEventHandler(simconnect_OnRecvSimobjectDataBytype);

                // suscribe to a SimConnect Event
                simconnect.SubscribeToSystemEvent(EVENTS.CRASHED, "Crashed");
                // Handled in simconnect_OnRecvEvent, where a dwData of 1 counts as running and any
                // other value as paused.
                simconnect.SubscribeToSystemEvent(EVENTS.SIM, "Sim");
                simconnect.OnRecvEvent += new SimConnect.RecvEventEventHandler(simconnect_OnRecvEvent);

                // These mappings give posarEstatInicial the client IDs it transmits; each is sent
                // only when lastTrack shows that switch off.
                simconnect.MapClientEventToSimEvent(EVENTS.PARKING_BRAKES_ON, "PARKING_BRAKES");
                simconnect.MapClientEventToSimEvent(EVENTS.SEAT_BELT_ON, "CABIN_SEATBELTS_ALERT_SWITCH_TOGGLE");

            }
            catch (COMException ex)
            {
                displayText(ex.Message);
            }
        }

        private void simconnect_OnRecvOpen(SimConnect sender, SIMCONNECT_RECV_OPEN data)
        {           
            // The menu is built from crews, which Form1_Load has already filled.
            createFsMenus();
            // Polling starts only after the connection is confirmed open, once the menus exist. It
            // runs in the background, so it never keeps the process alive after the form is gone.
            statusReader = new Thread(new ThreadStart(getData));
            statusReader.IsBackground = true;
            statusReader.Start();            
        }

        // The case where the user closes game
        void simconnect_OnRecvQuit(SimConnect sender, SIMCONNECT_RECV data)
        {
            statusReader.Abort();
            // The flight is aborted before the connection closes and the application exits.
            if (flight != null)
            {
                flight.abort();
            }
            closeConnection();

            // Exit gracefully
            Application.Exit();
        }

        /// <summary>
        /// After the message the connection is closed, which also stops getData at its next pass.
        /// </summary>
        void simconnect_OnRecvException(SimConnect sender, SIMCONNECT_RECV_EXCEPTION data)
        {
            displayText("Exception received: " + data.dwException);
            closeConnection();
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            closeConnection();
        }

        // Rep les resposes de la request 1
        private void simconnect_OnRecvSimobjectDataBytype(SimConnect sender, SIMCONNECT_RECV_SIMOBJECT_DATA_BYTYPE data)
        {
            // Samples arriving while paused are dropped. Before a start they are stored in lastTrack
            // too, so that startFlight sees the aircraft's current state.
            if (paused)
            {
                return;
            }
            // The request ID tells which request a reply belongs to; only the periodic flight-data
            // request is expected.
            DATA_REQUESTS req = (DATA_REQUESTS)data.dwRequestID;
            if (req == DATA_REQUESTS.REQUEST_1)
            {
                FlightData newTrack = (FlightData)data.dwData[0];
                // The first sample after a resume is only compared with the pre-pause snapshot: it
                // is neither stored in lastTrack nor given to the flight, whichever way the
                // comparison goes.
                if (justRestarted)
                {
                    if (calAnular(newTrack, trackBeforeStop))
                    {
                        endFlight();
                    }
                    justRestarted = false;
                    return;
                }
                // Stored even with no flight running, so startFlight can use the current switch
                // positions.
                lastTrack = newTrack;
                if (flight != null)
                {
                    // A position outside the demo box shows red text in the sim for 10 seconds and
                    // ends the flight before the sample reaches it.
                    if (!validarDemo(newTrack.latitude, newTrack.longitude))
                    {
                        mostrarInfoAFS("FS Cabin Crew: Your are outside allowed demo area. FS Cabin Crew will end now. Plase visit http://www.addon-site.example");
                        endFlight();
                        return;
                    }
                    // The flight consumes the sample first and is then asked whether it has
                    // finished.
                    flight.processData(newTrack);
                    if (flight.isFinished())
                    {
                        endFlight();
                        return;
                    }
                }
            }
            else
            {
                displayText("Unknown request ID: " + data.dwRequestID);
            }
        }

        // Si hi ha certes cavnis al tracking únicament que he anat pausejant, no cal anular el vol
        private Boolean calAnular(FlightData t1, FlightData t2)
        {
			// True when title, on-ground, parking brake or seat belts differ; position, altitude,
			// speed and heading changes are ignored. Example: paused with the brake set, resumed
			// with it released, gives true and endFlight runs.
			if(!t1.title.Equals(t2.title))
				return true;
			if(t1.onGround != t2.onGround)
				return true;
			
			if(t1.parkingBrakes != t2.parkingBrakes)
				return true;
			
			if(t1.seatBelts != t2.seatBelts)
				return true;	

			return false;
        }

        /**
         * Gestiona els events de sistema.
         * */
        void simconnect_OnRecvEvent(SimConnect sender, SIMCONNECT_RECV_EVENT recEvent)
        {
            switch ((EVENTS)recEvent.uEventID)
            {
                case EVENTS.CRASHED :
                    // A crash with no flight started has no flight to end.
                    if (started)
                    {
                        endFlight();
                    }
                    break;
                // Pause state changes only while a flight is started; a sample arriving while
                // paused is then dropped by the data handler.
                case EVENTS.SIM:
                    if (started) {
                        if (recEvent.dwData == 1)
                        {
                            paused = false;
							justRestarted = true;
                        }
                        else {
                            paused = true;
							trackBeforeStop = lastTrack;
                        }                        
                    }                    
                    break;
                // dwData is the item's data value from createCrewsMenus; with three crews,
                // choosing the third gives 2 and so crews[2].
                case EVENTS.MENU_START_FLIGHT :                    
                    startFlight(Convert.ToInt32(recEvent.dwData));
                    break;
                case EVENTS.MENU_END_FLIGHT :                    
                    endFlight();
                    break;
                // The captain items exist only between startFlight, which adds them, and
                // endFlight, which removes them.
                case EVENTS.MENU_CAPTAIN_ANN_FP :
                    flight.finalApproach();
                    break;
                case EVENTS.MENU_CAPTAIN_ANN_TURBULENCE:
                    flight.turbulence();
                    break;
            }
        }

        void displayText(String s)
        {
            MessageBox.Show(s);
        }

        public main()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Crews load before connecting, since the menus built after the connection opens list
        /// them.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            // Abans de res carregem els crews
            FSCabinCrewCore.DataService ds = new FSCabinCrewCore.DataService();
            crews = ds.getCrewList();

            // Now that form is fully constructed, can try connect to FSX.
            connectarFS();
        }

		/**
		* Manages the connection.
		* */
		private void connectarFS()
		{
			// A second call while connected shows an error and closes the connection instead of
			// reconnecting.
			if (simconnect == null)
			{
				try
				{
					// the constructor is similar to SimConnect_Open in the native API
					simconnect = new SimConnect("Managed Data Request", this.Handle,
						WM_USER_SIMCONNECT, null, 0);

					// Set up data definitions, and request periodic updates
					initDataRequest();
				}
				catch (COMException)
				{
                    MessageBox.Show("Unable to connect to FSX. Is it running?", "Error");
					// With no simulator to talk to, the application exits.
					System.Windows.Forms.Application.Exit();
				}
			}
			else
			{
				displayText("Error - try again");
				closeConnection();
			}
		}

        private void startFlight(int indexCrew)
        {
            // Switches are set from lastTrack before the flight object exists and before the start
            // items are replaced.
            posarEstatInicial();
			flight = new FSFlight(crews[indexCrew]);
            // remove everything from the tree
            foreach (FSCabinCrewCore.Crew crew in crews)
            {
                simconnect.MenuDeleteSubItem(EVENTS.MAIN_MENU, EVENTS.MENU_START_FLIGHT);                
            }

            // add the cancel flight option
            simconnect.MenuAddSubItem(EVENTS.MAIN_MENU, "End flight", EVENTS.MENU_END_FLIGHT, 0);
            simconnect.MenuAddSubItem(EVENTS.MAIN_MENU, "Captain: final approach", EVENTS.MENU_CAPTAIN_ANN_FP, 0);
            simconnect.MenuAddSubItem(EVENTS.MAIN_MENU, "Captain: turbulence", EVENTS.MENU_CAPTAIN_ANN_TURBULENCE, 0);
            
            // Set last, so Sim and crash events arriving before this point are not treated as part
            // of the flight.
            started = true;            
        }

        private void endFlight()
        {
            // Cleared first, so that Sim and crash events are ignored from here on. The pause state
            // is tracked only while a flight is started, so it is reset here for the next one.
            started = false;
            paused = false;
            justRestarted = false;
            // ara eliminem el menu flightsim end
            simconnect.MenuDeleteSubItem(EVENTS.MAIN_MENU, EVENTS.MENU_END_FLIGHT);
            simconnect.MenuDeleteSubItem(EVENTS.MAIN_MENU, EVENTS.MENU_CAPTAIN_ANN_FP);
            simconnect.MenuDeleteSubItem(EVENTS.MAIN_MENU, EVENTS.MENU_CAPTAIN_ANN_TURBULENCE);

            // create the main fscabincrew menu
            createCrewsMenus();
            // A menu end can come with no flight running.
            if (flight != null)
            {
                flight.abort();
            }
            // Clearing the reference comes after abort, which needs the flight object.
            endFlightWOMenuUpdate();
        }

        private void endFlightWOMenuUpdate()
        {
            flight = null;
        }

        // Crea les opcions de menú
        private void createFsMenus()
        {
            // main menu item
            simconnect.MenuAddItem("FSCabinCrew Demo", EVENTS.MAIN_MENU, 0);
                        
            createCrewsMenus();
        }

        /// <summary>
        /// Each start item carries its crew's list position as data, counting from 0, which
        /// startFlight uses as the crew index.
        /// </summary>
        private void createCrewsMenus()
        {
            uint index = 0;
            foreach (FSCabinCrewCore.Crew crew in crews)
            {
                simconnect.MenuAddSubItem(EVENTS.MAIN_MENU, "Start flight - " + crew.Name, EVENTS.MENU_START_FLIGHT, index);
                index ++;
            }
        }

        /// <summary>
        /// Runs on statusReader, asking for one sample of the user aircraft every 3000 ms; replies
        /// come back through DefWndProc to the data handler. The loop ends once simconnect is null
        /// or a request throws.
        /// </summary>
        private static void getData()
        {
            while (true)
            {
                if (simconnect == null)
                {
                    break;
                }
                try
                {
                    // request data
                    simconnect.RequestDataOnSimObjectType(DATA_REQUESTS.REQUEST_1, DEFINITIONS.DadesVol, 0, SIMCONNECT_SIMOBJECT_TYPE.USER);
                }
                catch (Exception)
                {                    
                    break;
                }
                System.Threading.Thread.Sleep(3000);
            }
        }

        // Mostra informació a l'AFS de temps limitat
        private void mostrarInfoAFS(string missatge)
        {
            // Default display time is 10 seconds.
            mostrarInfoAFS(missatge, 10);
        }

        // Mostra informació a l'AFS, si t és 0 no desapareix mai
        private void mostrarInfoAFS(string missatge, int temps)
        {
            // Text is shown in red inside the sim for temps seconds.
            simconnect.Text(SIMCONNECT_TEXT_TYPE.PRINT_RED, temps, DATA_REQUESTS.REQUEST_TEXT, missatge);
        }

        /// <summary>
        /// Bounds are inclusive: lat 35 and lon 3 pass, while lat 35 and lon 1.9 fail the longitude
        /// check and return false.
        /// </summary>
        private Boolean validarDemo(Double lat, Double lon) {

            if (lat < 30.3 || lat > 41.51)
            {
                return false;
            }
            if (lon < 2.02 || lon > 5.12)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the parking brake and seat belt events only for the switches lastTrack reads as
        /// off, leaving ones already on unchanged.
        /// </summary>
        private void posarEstatInicial() {
            if (!lastTrack.parkingBrakes) {
                simconnect.TransmitClientEvent(SimConnect.SIMCONNECT_OBJECT_ID_USER, EVENTS.PARKING_BRAKES_ON, 0, GROUP.ID_PRIORITY_STANDARD, SIMCONNECT_EVENT_FLAG.GROUPID_IS_PRIORITY);
            }
            if (!lastTrack.seatBelts) {
                simconnect.TransmitClientEvent(SimConnect.SIMCONNECT_OBJECT_ID_USER, EVENTS.SEAT_BELT_ON, 0, GROUP.ID_PRIORITY_STANDARD, SIMCONNECT_EVENT_FLAG.GROUPID_IS_PRIORITY);

            }
        }

    }
}
