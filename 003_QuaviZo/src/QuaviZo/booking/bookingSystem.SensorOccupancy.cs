/*
 * Decides from room occupancy sensors whether a booked room should be released after inactivity or
 * a new booking created after activity, and runs the per-building polling loop that drives those
 * checks. chargeCapteurs links sensors to rooms, chercheSiDoitTraiterCapteurs tests those links,
 * and regardeSiDoitLiberer calls the two per-room checks and records the outcome on each Room as
 * change, addEv or addEv1. It also writes room calendars to XML only when they differ from the
 * saved copy, merges confirmation flags from a per-room file, and appends messages to a
 * per-building log file. Smaller helpers look up sensors and buildings across
 * p.TELREVEXBookingElts, test single bits of flag words and map a raw battery number to a
 * percentage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using QuaviZo.sources;
using Task = System.Threading.Tasks.Task;

namespace QuaviZo.booking
{
    internal partial class bookingSystem
    {
        /// <summary>
        /// Returns true only when the building has at least one sensor and at least one room whose
        /// idCapteur is non-zero. The idCapteur values are set by chargeCapteurs, so they must be
        /// linked first. chercheEvenementsBatiment stores the result in bat.mustCleode.
        /// </summary>
        public bool chercheSiDoitTraiterCapteurs(Batiment bat)
        {
            
            // A null or empty sensor list goes straight to the "NO capteur" log and returns false.
            // The same happens when sensors exist but no room has a linked sensor.
            if (bat.capteurs != null && bat.capteurs.Count > 0)
            {
                AjouteDebug("capteur pour Batiment " + bat.name);

                if (bat.Rooms != null && bat.Rooms.Count > 0)
                {
                    // Stops at the first room with a linked sensor; one is enough to return true.
                    for (int i = 0; i < bat.Rooms.Count; i++)
                    {
                        if (bat.Rooms[i].idCapteur != 0)
                        {
                            AjouteDebug("OUI il faut traiter les capteurs"); 
                            return true;
                        }
                    }
                }

                
            }

            AjouteDebug("NO capteur pour Batiment " + bat.name);
            return false;
        }

        /// <summary>
        /// Returns true when the room should be released. A room qualifies when fresh sensor
        /// readings show it free and none show it occupied, and the idle time exceeds
        /// bat.cleodeLiberation minutes. A reading counts only if the sensor has Flags bit 1 set, a
        /// battery date within the last two hours, and bat.cleodeFlags bit 1 set. When any counted
        /// reading is occupied, the method sets occupied to true and returns false. It never sets
        /// occupied back to false, so the caller must pass it in as false.
        /// </summary>
        public bool regardeSiDoitLibererSalle(Room r, Batiment bat, DateTime startTime, ref bool occupied)
        {
            int libre = 0;
            int occupe = 0;
            DateTime now = DateTime.Now;
            DateTime ldebut;
            // The 1900 start is older than any real reading, so the first free reading's
            // occupancyDate always replaces it.
            DateTime moyOccupancy = new DateTime(1900, 01, 01);
            
            if (r.idCapteur != 0)
            {
                AjouteDebug("regardeSiDoitLibererSalle for room=" + r.name + " idcapteur="+r.idCapteur );
                // Only sensors of ctype 0 for this room are checked. A null list means the room
                // has no such sensor, and the method then returns false.
                var tc = findCapteurFromRoom(bat, r, 0);
                if(tc!=null)
                {
                    for (int j = 0; j < tc.Count; j++)
                    {
                        var xc = tc[j];

                        // Bit 1 is mask 2. A sensor without it is skipped and only logged for the
                        // room whose id equals idDebug.
                        if (getBitFromValue(xc.Flags, 1))
                        {
                            // A battery date older than two hours before now makes the reading
                            // stale, and it is ignored. This overwrites now, which is reset before
                            // the idle time is computed.
                            TimeSpan span = new TimeSpan(2, 0, 0);
                            now = DateTime.Now.Subtract(span);
                            if (xc.batDate > now)
                            {
                                // A fresh reading clears the flag, so the next time a reading goes
                                // stale the message is logged again.
                                r.batteryTooOldMessage = false;
                                AjouteDebug("regardeSiDoitLibererSalle ici1");
                                bool mode = getBitFromValue(bat.cleodeFlags, 1);
                                AjouteDebug("regardeSiDoitLibererSalle mode=false occupancy=" + xc.occupancy +
                                            " flag=" + mode);
                                // When cleodeFlags bit 1 is clear, no reading counts as free or
                                // occupied. The method then returns false and leaves occupied
                                // untouched.
                                if (xc.occupancy == 0 & mode)
                                        // 0 = Free  1 = Occupied 
                                {
                                    libre = 1;
                                    // Keeps the latest occupancyDate among free readings, so idle
                                    // time counts from the most recent change to free.
                                    if (moyOccupancy < xc.occupancyDate)
                                    {
                                        moyOccupancy = xc.occupancyDate;
                                    }
                                }
                                else
                                {
                                    // A single occupied reading blocks release below, even if
                                    // other sensors in the same room report free.
                                    if (xc.occupancy == 1 & mode) occupe = 1;
                                }
                            }
                            else
                            {
                                // Logs the stale battery only once until a fresh reading resets
                                // batteryTooOldMessage, so a dead sensor does not log on every
                                // pass.
                                if (!r.batteryTooOldMessage)
                                {
                                    r.batteryTooOldMessage = true;
                                    // Only the room whose id equals idDebug also writes to the
                                    // per-building log file.
                                    if (r.id == idDebug)
                                    {
                                        AjouteDebugCleode(bat.id,
                                        "regardeSiDoitLibererSalle for room=" + r.name + " date for battery too old! " +
                                        xc.batDate.ToShortDateString() + " " + xc.batDate.ToShortTimeString());
                                    }
                                    AjouteDebug("regardeSiDoitLibererSalle for room=" + r.name + 
                                        " date for battery too old! " + xc.batDate.ToShortDateString() +
                                        " " + xc.batDate.ToShortTimeString()   );


                                }
                            }
                           
                        }
                        else
                        {
                            if (r.id == idDebug)
                            {
                                AjouteDebugCleode(bat.id, "regardeSiDoitLibererSalle pas normal");
                            }
                        }
                    }
                }
                else
                {
                    if (r.id == idDebug)
                    {
                        AjouteDebugCleode(bat.id, "regardeSiDoitLibererSalle cannot find capteur for this room!");
                    }
                }
            }
            else
            {
                if (r.id == idDebug)
                {
                    AjouteDebugCleode(bat.id, "regardeSiDoitLibererSalle capteur id=0!");
                }
            }
            AjouteDebug("regardeSiDoitLibererSalle libre=" + libre +
                          " occupe=" + occupe);
            // Release needs at least one free reading and no occupied reading among the counted
            // sensors.
            if (libre == 1 & occupe == 0)
            {
                // Idle time starts at the later of the event start and the last change to free.
                // Example: the event starts at 10:00 and the sensor went free at 10:20, so idle
                // time is counted from 10:20.
                if (startTime > moyOccupancy)
                {
                    ldebut = startTime;
                }
                else
                {
                    ldebut = moyOccupancy;
                }
                AjouteDebug("regardeSiDoitLibererSalle startTime=" + startTime.ToShortDateString() +
                            " " + startTime.ToShortTimeString() + " occupancyDate="+moyOccupancy.ToShortDateString()+
                            " "+moyOccupancy.ToShortTimeString()+" duree="+bat.cleodeLiberation);
                now = DateTime.Now;
                TimeSpan t=now.Subtract(ldebut);
                // cleodeLiberation is in minutes and is compared with the double t.TotalMinutes.
                int cMin = bat.cleodeLiberation;
                // Zero means release as soon as the room reads free, whatever the idle time.
                if (cMin==0)
                {
                    AjouteDebug("regardeSiDoitLibererSalle for room=" + r.name + " doit libérer la salle immédiatement!");
                    string mes = "Room:" + r.name + ". Doit libérer la salle immédiatement suite à une détection d'inactivité!";
                    AjouteDebugCleode(bat.id,mes );
                    return true;
                }
                // The comparison is strict. Example: ldebut 10:20, now 10:45, cleodeLiberation 20
                // gives 25 > 20, so the room is released. At exactly 20 minutes nothing happens
                // yet.
                if (t.TotalMinutes > cMin)
                {
                    AjouteDebug("regardeSiDoitLibererSalle for room=" + r.name + " doit libérer la salle!");
                    string mes = "Room:" + r.name + ". Doit libérer la salle après une inactivé de "+t.TotalMinutes+
                        " mn.";
                    AjouteDebugCleode(bat.id, mes);
                    return true;
                }
            }
            // Only reached when no release was decided. occupe is 1 only when a counted reading
            // showed occupied.
            if (occupe == 1)
            {
                occupied = true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when the room has been occupied for more than bat.cleodeReservation
        /// minutes, counted from the earliest occupancyDate among fresh occupied readings. It uses
        /// the same sensor filters as regardeSiDoitLibererSalle. Free readings are not counted
        /// here, and occupied is not written.
        /// </summary>
        public bool regardeSiDoitReserverSalle(Room r, Batiment bat, DateTime startTime, ref bool occupied)
        {
            int occup = 0;
            DateTime now = DateTime.Now;
            // Starting at now means the earliest occupied date replaces it. If every occupied date
            // is later than now, it stays now and the elapsed time is about zero.
            DateTime moyOccupancy = now; 
            
            if (r.idCapteur != 0)
            {
                var tc = findCapteurFromRoom(bat, r, 0);
                if (tc != null)
                {
                    for (int j = 0; j < tc.Count; j++)
                    {
                        var xc = tc[j];
                        if (getBitFromValue(xc.Flags, 1))
                        {
                            TimeSpan span = new TimeSpan(2, 0, 0);
                            now = DateTime.Now.Subtract(span);
                            if (xc.batDate > now)
                            {
                                r.batteryTooOldMessage = false;
                                AjouteDebug("regardeSiDoitLibererSalle ici1");
                                bool mode = getBitFromValue(bat.cleodeFlags, 1);
                                AjouteDebug("regardeSiDoitLibererSalle mode=false occupancy=" + xc.occupancy +
                                            " flag=" + mode+ " occupancyDate="+xc.occupancyDate.ToLongDateString()+" "+xc.occupancyDate.ToLongTimeString());
                                if (xc.occupancy == 1 & mode)
                                    // 0 = Free  1 = Occupied 
                                {
                                    occup = 1;
                                    // Keeps the earliest occupancyDate, so the elapsed time
                                    // measures how long the room has been occupied without a
                                    // break, as reported by the sensors.
                                    if (moyOccupancy > xc.occupancyDate)
                                    {
                                        moyOccupancy = xc.occupancyDate;
                                    }
                                }
                            }
                            else
                            {
                                // Same once-per-stale-period logging as in
                                // regardeSiDoitLibererSalle, sharing the same batteryTooOldMessage
                                // flag on the room.
                                if (!r.batteryTooOldMessage)
                                {
                                    r.batteryTooOldMessage = true;
                                    if (r.id == idDebug)
                                    {
                                        AjouteDebugCleode(bat.id,
                                            "regardeSiDoitLibererSalle for room=" + r.name + " date for battery too old! " +
                                            xc.batDate.ToShortDateString() + " " + xc.batDate.ToShortTimeString());
                                    }
                                    AjouteDebug("regardeSiDoitLibererSalle for room=" + r.name +
                                        " date for battery too old! " + xc.batDate.ToShortDateString() +
                                        " " + xc.batDate.ToShortTimeString());
                                }
                            }
                        }
                        else
                        {
                            if (r.id == idDebug)
                            {
                                AjouteDebugCleode(bat.id, "regardeSiDoitLibererSalle pas normal");
                            }
                        }
                    }
                }
                else
                {
                    if (r.id == idDebug)
                    {
                        AjouteDebugCleode(bat.id, "regardeSiDoitLibererSalle cannot find capteur for this room!");
                    }
                }
            }
            else
            {
                if (r.id == idDebug)
                {
                    AjouteDebugCleode(bat.id, "regardeSiDoitLibererSalle capteur id=0!");
                }
            }
            AjouteDebug("regardeSiDoitReserverSalle for room=" + r.name +
                        " occupe" + occup + " idcapteur="+r.idCapteur);
            // Without any fresh occupied reading with the mode bit set, the method returns false.
            if (occup == 1)
            {
                now = DateTime.Now;
                TimeSpan t = now.Subtract(moyOccupancy);
                if (r.id == idDebug)
                {
                    AjouteDebugCleode(bat.id,"regardeSiDoitReserverSalle for room=" + r.name +
                        " salle occupée depuis " + t.TotalMinutes + " minutes!");
                }
                AjouteDebug("regardeSiDoitReserverSalle for room=" + r.name +
                        " salle occupée depuis " + t.TotalMinutes + " minutes!");
                int cMin = bat.cleodeReservation;
                // Zero means book as soon as occupancy is seen.
                if (cMin==0)
                {
                    AjouteDebug("regardeSiDoitReserverSalle for room=" + r.name + " doit réserver la salle immédiatement!");
                    string mes = "Room:" + r.name + ". Doit réserver la salle immédiatement suite à une détection d'activité";
                    AjouteDebugCleode(bat.id,mes );
                    return true;
                }
                
                // The comparison is strict. Example: earliest occupied 9:50, now 10:00,
                // cleodeReservation 5 gives 10 > 5, so the method returns true.
                if (t.TotalMinutes > cMin)
                {
                    AjouteDebug("regardeSiDoitReserverSalle for room=" + r.name + " doit réserver la salle!");
                    string mes = "Room:" + r.name + ". Doit réserver la salle suite à une activité détectée depuis "+t.TotalMinutes+
                        " mn.";
                    AjouteDebugCleode(bat.id, mes);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs on each polling pass for every room of the building. It rebuilds r.occupied from
        /// the event list. For the event running now, it either requests release (change = 1) or
        /// may extend an automatic booking that ends soon. When no event is running, it may request
        /// a new booking in r.addEv. An exception in one room is logged and the loop moves on to
        /// the next room.
        /// </summary>
        public void regardeSiDoitLiberer(Batiment bat)
        {
            // Event times equal to 2000-01-01 are treated as unset and never count as the running
            // event.
            DateTime zerot = new DateTime(2000, 01, 01);
            DateTime now = DateTime.Now;
            AjouteDebug("regardeSiDoitLiberer");
            if (bat.Rooms != null && bat.Rooms.Count > 0)
            {
                for (int i = 0; i < bat.Rooms.Count; i++)
                {
                    try
                    {
                        // Stays true only when no event covers now. In that case the reservation
                        // check below runs instead of the release check.
                        bool doitGererReservation = true;
                        Room r = bat.Rooms[i];
                        // r.occupied is reset on every pass and set again only if an event covers
                        // now.
                        r.occupied = false;
                        if (r.tvtr != null)
                        {
                            if (r.tvtr.Count > 0)
                            {
                                for (int j = 0; j < r.tvtr.Count; j++)
                                {
                                    TELREVEXRoomEvent telrevex = r.tvtr[j];
                                    // Uses a half-open range: an event ending exactly now does not
                                    // mark the room occupied.
                                    if (telrevex.startTime <= now && telrevex.endTime > now)
                                    {
                                        r.occupied = true;
                                    }
                                    // The loop stops at the first event starting after now, so it
                                    // relies on tvtr being ordered by start time.
                                    if (telrevex.startTime > now)
                                    {
                                        break;
                                    }
                                    // Uses a closed range, so at the exact end minute the event is
                                    // still checked for release or extension, even though
                                    // r.occupied stays false for it.
                                    if (telrevex.endTime != zerot && telrevex.startTime != zerot && now >= telrevex.startTime && now<=telrevex.endTime)
                                    {
                                        doitGererReservation = false;
                                        bool occupied = false;
                                        if (regardeSiDoitLibererSalle(r, bat, telrevex.startTime, ref occupied))
                                        {
                                            AjouteDebug("regardeSiDoitLiberer (bat): doit libérer room=" + r.name);
                                            // Only marks the room; the release itself is not done
                                            // here.
                                            r.change = 1;
                                        }
                                        else
                                        {
                                            if (occupied)
                                            {
                                                // Only events whose description equals this fixed
                                                // text are extended. Manually created events are
                                                // never lengthened here.
                                                if (telrevex.description == "automatic reservation by BraraLin due to sensor activity")
                                                {
                                                    
                                                    DateTime maintenant = DateTime.Now;
                                                    TimeSpan t = telrevex.endTime.Subtract(maintenant);
                                                    // Extension is tried only in the last three minutes
                                                    // of the event, while sensors still show the room
                                                    // occupied. Example: the event ends at 11:00 and it
                                                    // is now 10:58, so 2 < 3.
                                                    if (t.TotalMinutes < 3)
                                                    {
                                                        bool ilibre = false;
                                                        int morereservation = 5;
                                                        // With a following event, extension is allowed when
                                                        // that event starts no earlier than the extended
                                                        // end of the current event. With no following event,
                                                        // it is always allowed.
                                                        if (j < r.tvtr.Count - 1)
                                                        {
                                                            // Reuses maintenant as the extended end time.
                                                            // Example: end 11:00 + 5 gives 11:05; a next event
                                                            // at 11:05 allows the extension, one at 11:04 does
                                                            // not.
                                                            maintenant = telrevex.endTime.AddMinutes(morereservation);
                                                            // A next event with an unset start leaves ilibre
                                                            // false, so no extension is made.
                                                            if (r.tvtr[j + 1].startTime != zerot)
                                                                if (r.tvtr[j + 1].startTime >= maintenant)
                                                                {
                                                                    ilibre = true;
                                                                }
                                                        }
                                                        else
                                                        {
                                                            ilibre = true;
                                                        }
                                                        if (ilibre)
                                                        {
                                                            AjouteDebug("on peut rallonger1");
                                                            string mes = "Room:" + r.name + ". Etend l'événement en cours de " + morereservation +" mn.";
                                                            AjouteDebugCleode(bat.id, mes);
                                                            r.change = 1;
                                                            // addEv1 carries the extension request: duree
                                                            // minutes added to the event with idEvent.
                                                            r.addEv1 = new addEventClass();
                                                            r.addEv1.duree = morereservation;
                                                            r.addEv1.ID = telrevex.idEvent;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        AjouteDebug("doitGererReservation =" + doitGererReservation);
                        if (doitGererReservation)
                        {
                            bool occupied = false;
                            // Reached only when no event covers now. A true result starts the
                            // search for a free slot long enough for a new event.
                            if (regardeSiDoitReserverSalle(r, bat, new DateTime(1900, 01, 01), ref occupied))
                            {
                                bool reserver = true;
                                if(r.id==idDebug)
                                {
                                    AjouteDebugCleode(bat.id,"regardeSiDoitLiberer (bat): doit réserver room=" + r.name);    
                                }
                                
                                AjouteDebug("regardeSiDoitLiberer (bat): doit réserver room=" + r.name);
                                // A configured duration below 2 minutes is replaced by 15, and the
                                // new value is written back into the building object.
                                if (bat.cleodeEventDuration1 < 2)
                                {
                                    bat.cleodeEventDuration1 = 15;
                                }

                                int duree = bat.cleodeEventDuration1;
                                if (r.tvtr != null)
                                {
                                    if (r.tvtr.Count > 0)
                                    {
                                        for (int j = 0; j < r.tvtr.Count; j++)
                                        {
                                            TELREVEXRoomEvent telrevex = r.tvtr[j];
                                            // Only the first event starting at or after now
                                            // decides. Example with duration 15: a next event in
                                            // 10.5 minutes blocks the booking, while one in 40
                                            // minutes allows a 15-minute event. With no future
                                            // event, the full duration is used.
                                            if (telrevex.startTime >= now)
                                            {
                                                TimeSpan t = telrevex.startTime.Subtract(now);
                                                string mes;
                                                if (t.TotalMinutes < bat.cleodeEventDuration1)
                                                {
                                                    reserver = false;
                                                    AjouteDebug("regardeSiDoitLiberer (bat): pas de place pour réserver");
                                                    mes = "Room:" + r.name + ". Pas de plage disponible pour créer un événement de " + bat.cleodeEventDuration1+" mn.";
                                                    AjouteDebugCleode(bat.id, mes);
                                                    break;
                                                }
                                                else
                                                {
                                                    AjouteDebug("regardeSiDoitLiberer (bat): oui place pour réserver");
                                                    if ((int)t.TotalMinutes < duree)
                                                    {
                                                        duree = (int)t.TotalMinutes;
                                                    }
                                                    mes = "Room:" + r.name + ". Plage disponible pour créer un événement de " + duree + " mn.";
                                                    AjouteDebugCleode(bat.id, mes);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                // The request goes into r.addEv with the chosen duration, and
                                // change = 1 marks the room as changed.
                                if (reserver)
                                {
                                    AjouteDebug("!!!doitGererReservation must create event, duration=" + duree);
                                    r.change = 1;
                                    r.addEv = new addEventClass();
                                    r.addEv.duree = duree;
                                }
                            }
                            else
                            {
                                if(r.id==idDebug)
                                    AjouteDebugCleode(bat.id,"regardeSiDoitLiberer (bat): false");
                            }


                           
                        }
                    }
                    catch (Exception ex)
                    {
                        // Per-room catch, so one failing room does not stop the other rooms of the
                        // building.
                        AjouteDebug("regardeSiDoitLiberer Exception: " + ex.Message);
                    }
                }
            }
        }


        /// <summary>
        /// Runs one full search pass for a building. When Flags1 bit 9 is clear, avertirID is reset
        /// to an empty list before the three calls and read after them. Any ids present then are
        /// passed to avertiNV once for the whole pass. When bit 9 is set, the list is null and
        /// nothing is sent.
        /// </summary>
        public void chercheEvenementsBatimentHead(TELREVEXBookingElt t, Batiment bat, int delay)
        {
            if (getBitFromValue(t.Flags1, 9))
            {
                t.avertirID = null;
            }
            else
            {
                t.avertirID = new List<int>();
            }

            getMeetingJobsV2(t);

            chercheEvenementsBatiment1(t, bat, delay, true);
            refaitEvenementsFloors(t,bat,false);
            if (!getBitFromValue(t.Flags1, 9))
            {
                if (t.avertirID != null && t.avertirID.Count > 0)
                {
                    avertiNV(t.avertirID);
                }
            }
        }
        /// <summary>
        /// Body of one long-running task for element mi, building mj. mdelay is both the start
        /// offset in seconds and the index into taskStates. The loop runs about once a second while
        /// taskStates[delay] stays 1; setting it to anything else ends the loop. The connections
        /// are then closed and the slot is set to 2, which also happens after an exception.
        /// </summary>
        public void chercheEvenementsBatiment(int mi, int mj, int mdelay)
        {
            int i = mi;
            int j = mj;
            int delay = mdelay;
            try
            {
                // Because delay is the slot key, two tasks started with the same delay share one
                // state slot.
                taskStates[delay] = 1;
                AjouteDebug("chercheEvenementsBatiment " + i + " " + j + " " + delay);
                var t = p.TELREVEXBookingElts[i];
                t.metArgument();
                var bat = t.Batiments[j];
                bat.metArgument();
                // Staggers start-up, for example delay 3 waits 3 seconds, so tasks for several
                // buildings do not all start at once.
                Thread.Sleep(delay * 1000);
                // The sensor flag must be computed before the first pass so that the checks driven
                // by it see the current value.
                bat.mustCleode = chercheSiDoitTraiterCapteurs(bat);
                chercheEvenementsBatimentHead(t, bat, delay);
                regardeSiDoitFaireStats(t, bat);
                int i1 = 0;
                while (taskStates[delay] == 1)
                {
                    i1++;
                    // i1 is capped at 60, so the per-minute checks start only after about 60
                    // iterations. After that, any iteration that falls on second 0 of the clock
                    // runs them.
                    if (i1 > 60)
                    {
                        i1 = 60;
                        if (DateTime.Now.Second == 0)
                        {
                            regardeSiDoitFaireStats(t, bat);
                            if (regardeSiDoitRechargerBat(t, bat))
                            {
                                // Reloads the building from the database. A null or empty result
                                // keeps the current object unchanged.
                                var x = myTELREVEXHelper.TELREVEX.telrevexEVW.getBatimentSQL(bat.id, 2);
                                if (x != null && x.Count > 0)
                                {
                                    
                                    // Closes the old rooms' connections before the object is
                                    // replaced, because they are not reachable afterwards.
                                    closeConnections(bat);
                                    // Only the local variable is replaced; t.Batiments[j] still
                                    // refers to the earlier object.
                                    bat = x[0];
                                    AjouteDebug("chercheEvenementsBatiment must reload " + bat.name);
                                    bat.metArgument();
                                    bat.mustCleode = chercheSiDoitTraiterCapteurs(bat);
                                    chercheEvenementsBatimentHead(t, bat, delay);

                                }
                            }
                        }
                    }
                    Thread.Sleep(1000);
                    // Called on every iteration, after the one-second sleep.
                    chercheEvenementsBatimentChange(t,bat,delay);
                }
               
                closeConnections(bat);
                AjouteDebug("chercheEvenementsBatiment END " + i + " " + j + " " + delay);
            }
            catch (Exception ex)
            {
                AjouteDebug("chercheEvenementsBatiment Exception: " + ex.Message);

            }
            // Placed outside the try, so the slot reaches 2 on both normal end and exception.
            taskStates[delay] = 2;            
        }

        /// <summary>
        /// Calls closeConnection on every room of the building. An exception stops the remaining
        /// rooms from being closed and is only logged.
        /// </summary>
        public void closeConnections(Batiment bat)
        {
            AjouteDebug("closeConnections");
            try
            {
                if (bat.Rooms != null && bat.Rooms.Count > 0)
                {
                    for (int i = 0; i < bat.Rooms.Count; i++)
                    {
                        bat.Rooms[i].closeConnection();
                    }
                }
            }
            catch (Exception e)
            {
                AjouteDebug("closeConnections exception=" + e.Message);
            }
            AjouteDebug("closeConnections fin");
        }

        /// <summary>
        /// Tests bit numBit counted from zero (a mask of 1 &lt;&lt; numBit); e.g.
        /// val=6, numBit=1 gives mask 2, so true. A numBit of 32 or more wraps, because C# masks
        /// int shift counts to five bits.
        /// </summary>
        public bool getBitFromValue(int val, int numBit)
        {
            int pow = 1 << (numBit);
            if ((val & pow) != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies the confirmed flag from the room's "&lt;id&gt;_confirmed.xml" file under
        /// misc\booking onto each event with the same idEvent. Nothing happens when the room has no
        /// events or the file does not exist. If the file lists the same id twice, the later entry
        /// wins.
        /// </summary>
        public void gereConfirmations(Room r)
        {
            try
            {
                if (r.tvtr == null || r.tvtr.Count == 0)
                {
                    return;
                }

                string filename = myTELREVEXHelper.TELREVEX.BraraLinDir + "\\misc\\booking\\" + r.id + "_confirmed.xml";
                AjouteDebug("gereConfirmations filename=" + filename);
                if (!File.Exists(filename))
                {
                    return;
                }

                TELREVEXBookingConfirmations c = new TELREVEXBookingConfirmations();
                // load returns a base type and is cast. A null result leaves all events unchanged.
                c = (TELREVEXBookingConfirmations)c.load(filename);
                if (c != null)
                {
                    if (c.Elts != null && c.Elts.Count > 0)
                    {
                        for (int i = 0; i < r.tvtr.Count; i++)
                        {
                            TELREVEXRoomEvent t = r.tvtr[i];
                            for (int k = 0; k < c.Elts.Count; k++)
                            {
                                if (t.idEvent == c.Elts[k].id)
                                {
                                    t.confirmed = c.Elts[k].confirmed;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AjouteDebug("gereConfirmations Exception: " + ex.Message);
            }
            
        }
        
        /// <summary>
        /// Writes the room calendar b to "&lt;roomid&gt;.xml" under misc\booking, after first
        /// copying logo, flags and calendarNum from Be onto it. Unless force is set, it is written
        /// only when it differs from the saved file. A missing or unreadable file counts as
        /// different. Whatever happens here, gereSaveEvents1 then handles b1.
        /// </summary>
        public void gereSaveEvents(TELREVEXBookingElt Be, Room r, TELREVEXBooking b, TELREVEXBooking b1, bool force,int mode)
        {
            string f = r.id + ".xml";
            try
            {
                b.logo = Be.logo;
                b.flags = Be.flags;
                b.calendarNum = Be.calendarNum;
                AjouteDebug("gereSaveEvents filename=" + f);
                
                string filename = myTELREVEXHelper.TELREVEX.BraraLinDir + "\\misc\\booking\\" + f;
                myTELREVEXHelper.creeTousDirectory(filename);
                // Starts as true, so with force, a missing file or a file that fails to load, the
                // calendar is always written.
                bool different = true;
                if (!force)
                {
                    TELREVEXBooking t = new TELREVEXBooking();

                    if (!File.Exists(filename))
                    {
                        if (p.modeDebug)
                        {
                            AjouteDebug("No old calendar file (1)" + filename);
                        }
                    }
                    else
                    {
                       t = (TELREVEXBooking)t.load(filename);
                        if (t != null)
                        {
                            string sr = "";
                            // compare fills sr with a description of the differences, which is
                            // logged when the calendars differ.
                            if (t.compare(b, ref sr))
                            {
                                different = false;
                            }
                            else
                            {
                                AjouteDebug("pas les mêmes! " + sr);
                            }
                        }
                        else
                        {
                            if (p.modeDebug)
                            {
                                AjouteDebug("No old calendar file " + filename);
                            }
                        }
                    }

                }
                
                // Be.b is updated even when nothing is written.
                Be.b = b;
                if (different)
                {
                    AjouteDebug("Not same events. Save calendars events");
                    b.write(filename);

                    // Only mode 0 notifies the room and updates lastSaved; other modes just write
                    // the file.
                    if (mode == 0)
                    {
                        avertirRoom(Be, r.id);
                        r.lastSaved=DateTime.Now;
                    }
                }
                else
                {
                    AjouteDebug("Same events. Do not save calendars events");
                }

                
            }
            catch (Exception ex)
            {
                AjouteDebug("gereSaveEvents Exception: " + ex.Message);
            }
            // Outside the try, so the full calendar is still handled after an exception in the
            // main save. It receives the bare file name f, not the full path.
            gereSaveEvents1(Be, b1, f, force);
            
        }
        
        /// <summary>
        /// Saves the full calendar b1 next to the main one, using the same compare-before-write
        /// rule. A null b1 means there is nothing to save.
        /// </summary>
        public void gereSaveEvents1(TELREVEXBookingElt Be, TELREVEXBooking b1, string filename, bool force)
        {
            try
            {
                if (b1 == null)
                {
                    return;
                }

                b1.logo = Be.logo;
                b1.flags = Be.flags;
                b1.calendarNum = Be.calendarNum;
                AjouteDebug("gereSaveEvents1 filename=" + filename);

                // Example: "42.xml" becomes "42_full.xml".
                string f1 = Path.GetFileNameWithoutExtension(filename) + "_full" + Path.GetExtension(filename);
                string filename1 = myTELREVEXHelper.TELREVEX.BraraLinDir + "\\misc\\booking\\" + f1;
                AjouteDebug("gereSaveEvents for full events " + filename1);
                myTELREVEXHelper.creeTousDirectory(filename1);
                bool different = true;
                if (!force)
                {
                    TELREVEXBooking t = new TELREVEXBooking();
                    if (!File.Exists(filename1))
                    {
                        if (p.modeDebug)
                        {
                            AjouteDebug("No old calendar file for full events (1)" + filename1);
                        }
                    }
                    else
                    {
                        t = (TELREVEXBooking)t.load(filename1);
                        if (t != null)
                        {
                            string sr = "";
                            if (t.compare(b1,  ref sr))
                            {
                                different = false;
                            }
                        }
                        else
                        {
                            if (p.modeDebug)
                            {
                                AjouteDebug("No old calendar file for full events " + filename1);
                            }
                                
                        }
                    }

                }
                
                if (different)
                {
                    AjouteDebug("Not same full events. Save calendars events");
                    b1.write(filename1);
                }
                else
                {
                    AjouteDebug("Same full events. Do not save calendars events");
                }
                
            }
            catch (Exception ex)
            {
                AjouteDebug("gereSaveFullEvents Exception: " + ex.Message);
            }
            
        }

        /// <summary>
        /// Appends one line, "&lt;current time&gt;:&lt;mes&gt;", to Logs_&lt;idBat&gt;.txt under
        /// the options directory, after verifieDebug is called on that path. Every exception is
        /// swallowed, so logging failures never reach the sensor checks that call it.
        /// </summary>
        public void AjouteDebugCleode(int idBat,string mes)
        {
            try
            {
                string fileName = myTELREVEXHelper.BraraLinOptionsDir + "\\prive\\dotnet\\TELREVEXBooking\\Cleode\\" + "Logs_" + idBat + ".txt";
                myTELREVEXHelper.verifieDebug(fileName);
                StreamWriter sw;
                // Open the file from disk
                if (File.Exists(fileName))
                {
                    sw = File.AppendText(fileName);
                }
                else
                {
                    sw = File.CreateText(fileName);
                }


                sw.WriteLine(DateTime.Now.ToString() + ":" + mes);

                // Close the stream
                sw.Flush();
                // Closing after each message keeps the file free between writes.
                sw.Close();
            }
            catch 
            {

            }

        }
        /// <summary>
        /// Forwards the message to the helper's shared debug log.
        /// </summary>
        public void AjouteDebug(string name)
        {
           
            myTELREVEXHelper.AjouteDebug(name);

        }
        /// <summary>
        /// Same forwarding as AjouteDebug.
        /// </summary>
        public void AjouteDebug1(string mes)
        {
            myTELREVEXHelper.AjouteDebug(mes);

        }

        /// <summary>
        /// Starts gereCapteurTask on the task factory and blocks, polling every 100 ms, until
        /// capteurTaskState is no longer 0. The caller returns only after the task has changed that
        /// field.
        /// </summary>
        public void startCapteurTask()
        {
            try
            {
                AjouteDebug("startCapteurTask starting");
                // Set before the task starts, so a task that changes the state quickly is not
                // overwritten afterwards.
                capteurTaskState = 0;
                capteurTask = Task.Factory.StartNew(
                    () =>
                    {
                        gereCapteurTask();
                    });
                while (capteurTaskState == 0)
                {
                    Thread.Sleep(100);
                }
                AjouteDebug("startCapteurTask started");
            }
            catch (Exception ex)
            {
                if (ex.Message != null)
                {
                    AjouteDebug("startCapteurTask exception error:" + ex.Message);
                }
            }

        }

        /// <summary>
        /// Searches every building with id batID in all elements and returns the first sensor whose
        /// IEEE string matches exactly, which is case-sensitive. If a matching building has no such
        /// sensor, the search continues with buildings in later elements. It returns null when
        /// nothing matches. Each comparison is logged.
        /// </summary>
        public capteur findCapteur(int batID, string IEEE)
        {
            if (p != null && p.TELREVEXBookingElts != null && p.TELREVEXBookingElts.Count != 0)
            {
                for (int i = 0; i < p.TELREVEXBookingElts.Count; i++)
                {
                    TELREVEXBookingElt t = p.TELREVEXBookingElts[i];
                    try
                    {
                        if (t.Batiments != null && t.Batiments.Count > 0)
                        {
                            for (int j = 0; j < t.Batiments.Count; j++)
                            {
                                Batiment bat = t.Batiments[j];
                                if (bat.id == batID)
                                {
                                    if (bat.capteurs != null && bat.capteurs.Count > 0)
                                    {
                                        for (int k = 0; k < bat.capteurs.Count; k++)
                                        {
                                            AjouteDebug("findCapteur compare " + bat.capteurs[k].IEEE + " avec " + IEEE);
                                            if (bat.capteurs[k].IEEE == IEEE)
                                            {
                                                AjouteDebug("findCapteur trouvé!");
                                                return bat.capteurs[k];
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                    catch
                    {
                        
                    }
                }
            }
            AjouteDebug("findCapteur return null!");
            return null;
        }

        /// <summary>
        /// Returns the sensors of the given ctype linked to room r, in list order. The result is
        /// null, not an empty list, when there is none, which is why the occupancy checks test for
        /// null.
        /// </summary>
        public List<capteur> findCapteurFromRoom(Batiment bat, Room r, int type)
        {
            List<capteur> lc=null;
            try
            {
                
                if (bat.capteurs != null && bat.capteurs.Count > 0)
                {
                    for (int k = 0; k < bat.capteurs.Count; k++)
                    {
                        if (bat.capteurs[k].roomID == r.id)
                        {
                            if (bat.capteurs[k].ctype == type)
                            {
                                if (lc == null)
                                {
                                    lc= new List<capteur>();
                                }
                                lc.Add(bat.capteurs[k]);
                            }
                        }
                    }
                }
            }
            catch 
            {
                
            }
            return lc;
            
        }

        /// <summary>
        /// Replaces every stored sensor with c's id, and stored ctype 0, by c.copie(). The ctype
        /// test is on the stored entry, not on c. Other types, unknown ids and exceptions leave the
        /// list unchanged.
        /// </summary>
        public void updateCapteurFromRoom(Batiment bat,  capteur c)
        {
            try
            {

                if (bat.capteurs != null && bat.capteurs.Count > 0)
                {
                    for (int k = 0; k < bat.capteurs.Count; k++)
                    {
                        if (bat.capteurs[k].id== c.id)
                        {
                            if (bat.capteurs[k].ctype == 0)
                            {
                                    bat.capteurs[k]=c.copie();
                            }
                        }
                    }
                }
            }
            catch
            {

            }

        }

        /// <summary>
        /// Returns the first building with batID found across all elements, or null.
        /// </summary>
        public Batiment findBatiment( int batID)
        {
            if (p != null && p.TELREVEXBookingElts != null && p.TELREVEXBookingElts.Count != 0)
            {
                for (int i = 0; i < p.TELREVEXBookingElts.Count; i++)
                {
                    TELREVEXBookingElt t = p.TELREVEXBookingElts[i];
                    try
                    {
                        if (t.Batiments != null && t.Batiments.Count > 0)
                        {
                            for (int j = 0; j < t.Batiments.Count; j++)
                            {
                                Batiment bat = t.Batiments[j];
                                if (bat.id == batID)
                                {
                                    return bat;
                                }
                            }
                        }
                    }
                    catch
                    {

                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reloads the building's sensor list from the database and links each sensor to its room
        /// by roomID. ctype 0 sensors with Flags bit 1 set fill idCapteur; ctype 1 sensors fill
        /// idCapteurLum. Ids are not cleared first, so a room with no matching sensor keeps its
        /// earlier value. When several sensors match one room, the last one in the list wins.
        /// </summary>
        public void chargeCapteurs(Batiment bat)
        {
            bat.capteurs = myTELREVEXHelper.TELREVEX.telrevexEVW.getCapteursSQL(bat.id, 0);
            if (bat.capteurs != null && bat.capteurs.Count > 0)
            {
                if (bat.Rooms != null && bat.Rooms.Count > 0)
                {
                    for (int k = 0; k < bat.capteurs.Count; k++)
                    {
                        var capteur = bat.capteurs[k];
                        if (capteur.roomID != 0)
                        {
                            if (capteur.ctype==0)
                            {
                                // Only ctype 0 sensors with bit 1 set are linked here, which is
                                // the same bit the occupancy checks require.
                                if (getBitFromValue(capteur.Flags, 1))
                                {
                                    for (int kk = 0; kk < bat.Rooms.Count; kk++)
                                    {
                                        Room r = bat.Rooms[kk];
                                        if (r.id == capteur.roomID)
                                        {
                                            r.idCapteur = capteur.id;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        if (capteur.ctype == 1)
                        {
                            for (int kk = 0; kk < bat.Rooms.Count; kk++)
                            {
                                Room r = bat.Rooms[kk];
                                if (r.id == capteur.roomID)
                                {
                                    r.idCapteurLum = capteur.id;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
         }
        /// <summary>
        /// Maps a raw battery number to a percentage. Values of 32 and above give 100, values of 20
        /// and below give 0, and 21 to 31 use the table. Example: 27 gives 60 and 21 gives 5.
        /// </summary>
        public int getPCBattery(int num)
        {
            if (num >= 32)
            {
                return 100;
            }
           
            if (num <= 20)
            {
                return 0;
            }
            switch (num)
            {
                case 31: return 95;
                case 30: return 90;
                case 29: return 80;
                case 28: return 70;
                case 27: return 60;
                case 26: return 50;
                case 25: return 40;
                case 24: return 30;
                case 23: return 20;
                case 22: return 10;
                case 21: return 5;
            }
            return 0;
        }
    }
}
