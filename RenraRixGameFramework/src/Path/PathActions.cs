using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Collections;

namespace RenraRix.GameFramework.Path
{
    public class PathActions
    {
        private List<PathLine> _pathlines;
        private List<PathRoute> Routes;
        
        /// <summary>
        /// Dit is de nieuwe Routes bijhouder, deze is efficienter omdat
        /// je alle routes reeds hebt berekend
        /// </summary>
        private Hashtable Routes2;       

        public PathActions(List<PathLine> lines)
        {
            _pathlines = lines;
            Routes = new List<PathRoute>();
            Routes2 = new Hashtable();
        }

        /// <summary>
        /// Initieerd alle routes van alle lijnen, dit is echter best een slechter schema, meer geheugen en maarr
        /// nergens voor nodig. Laten we maar bouwen wanneer we de routes nodig hebben, anders is het nutteloos,
        /// tenzij je alle kortste routes berekend hebt.
        /// </summary>
        public void InitAllRoutes()
        {            
            List<PathLine> checklist = new List<PathLine>();
            PathRoute pr;
            for (int i = 0; i < _pathlines.Count; i++)
            {                
                PathLine start = _pathlines[i];
                foreach (PathLine localstart in from PathLine pl in _pathlines where pl != start select pl)
                {
                    // A route already held for this start and end is not built again.
                    if ((from PathRoute ip in Routes where ip.StartGridPoint == start.StartGridPoint && ip.EndGridPoint == localstart.EndGridPoint select ip).Any())
                    {
                        continue; // Reeds aanwezig
                    }
                    pr = GetShortestRoute(start.StartGridPoint, localstart.EndGridPoint);
                    foreach (var ipr in from PathRoute ip in pr.InnerRoutes where !Routes.Contains(ip) select ip)
                        Routes.Add(ipr);
                    // CleanUp runs after the inner routes have been copied into Routes, so they
                    // are kept before the route is cleaned.
                    pr.CleanUp();
                    Routes.Add(pr);
                    checklist.Add(localstart);                    
                }
                checklist.Add(start);
            }
        }

        /// <summary>
        /// Haalt een random lijn op die het gegeven begin punt heeft
        /// </summary>
        /// <param name="gp"></param>
        /// <returns></returns>
        public PathLine GetRandomLine(Point gp)
        {
            var choices = (from PathLine p in _pathlines where p.StartGridPoint == gp select p).ToList();
            // Throws when no line starts at gp, because Next(0) gives 0 and the list is empty.
            return choices[new Random().Next(choices.Count)];
        }

        public PathRoute GetRandomRoute(Point gp)
        {
            var choices = (from PathLine p in _pathlines where p.StartGridPoint == gp select p).ToList();
            var r = new PathRoute()
            {
                StartGridPoint = gp
            };
            r.Lines.Add(choices[new Random().Next(choices.Count)]);
            r.EndGridPoint = r.Lines[0].EndGridPoint;
            return r;
        }

        public static Rectangle GetMargeRectangle(Rectangle r, int marge)
        {
            Rectangle x = r;
            // The rectangle grows by marge on every side. (10,10,20,20) with marge 5 becomes
            // (5,5,30,30).
            x.X -= marge;
            x.Y -= marge;
            x.Width += marge * 2;
            x.Height += marge * 2;
            return x;
        }

        /// <summary>
        /// Haalt de kortste route op. NOTE: Dit is niet de allerkortste route, je moet de eerste vinden.
        /// Je moet de gegevens bijhouden wanneer dit niet meer kan. Dus GEEN reoccuring reults.
        /// </summary>
        /// <param name="startpos"></param>
        /// <param name="endpos"></param>
        /// <returns></returns>
        public PathRoute GetShortestRoute(Point startpos, Point endpos)
        {
            return GetShortestRoute(startpos, endpos, false);
        }
        /// <summary>
        /// Cache keys have the form "x|y &gt; x|y" (start, then end). Both HandleShortestRoute and
        /// Go2 build them the same way, so a change to the format has to be made in all of them.
        /// The skipcheck argument is never read.
        /// </summary>
        public PathRoute GetShortestRoute(Point startpos, Point endpos, bool skipcheck)
        {
            var route = "";
            route = startpos.X + "|" + startpos.Y + " > " + endpos.X + "|" + endpos.Y;
            // A cached hit returns the stored object itself, so callers share one instance across
            // calls.
            if (Routes2.ContainsKey(route))
                return Routes2[route] as PathRoute;
            PathRoute route1 = null;
            // The search target is the start point of the line that holds endpos, not endpos
            // itself. Go2 then stops on any line whose GridPositions contain that point.
            Point ep = GetPathlinesFromPosition(endpos).FirstOrDefault().StartGridPoint;
            int max = Int32.MaxValue;
            // Every line that starts at startpos is tried, or every line through it when none
            // starts there. A line that holds endpos, or ends at the target, is a route by
            // itself; from the others Go2 searches on, and when it finds a better route it swaps
            // the route1 reference out for a new object. If nothing is found, route1 keeps only
            // the first line.
            foreach (var pl in GetPathlinesFromPosition(startpos))
            {
                var r = new PathRoute();
                r.Lines.Add(pl);
                if (route1 == null)
                    route1 = r;
                if (!pl.GridPositions.Contains(endpos) && pl.EndGridPoint != ep)
                    Go2(pl, r, ep, ref max, ref route1);
                else if (pl.GetSize() < max)
                {
                    max = pl.GetSize();
                    route1 = r;
                }
            }
            route1.StartGridPoint = startpos;
            route1.EndGridPoint = endpos;
            HandleShortestRoute(route1);
            return route1;
        }
        
        #region Calculate score        
        private void HandleShortestRoute(PathRoute pr)
        {
            // Deze berekend continu alle routese uit die je gebruikt om de kortste te berekenen
            var route = "";
            // The route is cached under the points it was asked for, and every suffix as well,
            // keyed from its own start line to the same end point. For lines A,B,C ending at E,
            // the keys are S>E, B>E and C>E. Later searches that pass through B can then stop
            // early.
            route = pr.StartGridPoint.X + "|" + pr.StartGridPoint.Y + " > " + pr.EndGridPoint.X + "|" + pr.EndGridPoint.Y;
            if (!Routes2.ContainsKey(route))
                Routes2[route] = new RouteV2(pr);
            // Starts at 1 because the whole route (index 0) was already stored above.
            for (var i = 1; i < pr.Lines.Count; i++ )
            {
                route = pr.Lines[i].StartGridPoint.X + "|" + pr.Lines[i].StartGridPoint.Y + " > " + pr.EndGridPoint.X + "|" + pr.EndGridPoint.Y;
                if (Routes2.ContainsKey(route))
                    continue;
                var newpr = new RouteV2(pr.Lines[i].StartGridPoint, pr.EndGridPoint);
                for (var j = i; j < pr.Lines.Count; j++)
                {
                    newpr.Lines.Add(pr.Lines[j]);
                    // Size adds up the GridPositions counts of the suffix lines. For lines of 4
                    // and 3 positions that gives 7.
                    newpr.Size += pr.Lines[j].GridPositions.Count;
                }
                Routes2[route] = newpr;
            }
        }
                
        #endregion

        /// <summary>
        /// Haalt de andere movement a.d.h.v. het motionvalue
        /// </summary>
        /// <param name="before"></param>
        /// <param name="current"></param>
        /// <returns></returns>
        public KeyValuePair<MovingDirection, int> GetMovingDirection(Point before, Point current)
        {
            var x = before.X - current.X;
            var y = before.Y - current.Y;
            MovingDirection md = MovingDirection.None;
            int move = 0;
            // When |x| equals |y| the move counts as vertical. A zero move gives South with 0.
            md = (Math.Abs(x) > Math.Abs(y)) ? MovingDirection.Horizontal : MovingDirection.Vertical;
            if (md == MovingDirection.Horizontal)
            {
                md = (x < 0) ? MovingDirection.West : MovingDirection.East;
                // move keeps the sign of before minus current, so West comes with a positive
                // value. For before=(5,0), current=(2,0): x=3, East, move 3.
                move = x;
            }
            else
            {
                md = (y < 0) ? MovingDirection.North : MovingDirection.South;
                move = y;
            }
            return new KeyValuePair<MovingDirection, int>(md, move);
        }

        /// <summary>
        /// Haalt een pathline op a.d.h.v. een grid positie
        /// </summary>
        /// <param name="gridposition"></param>
        /// <returns></returns>
        public PathLine GetPathLine(Point gridposition)
        {
            // Throws when no line holds the position.
            return (from PathLine pl in _pathlines where pl.GridPositions.Contains(gridposition) select pl).First();
        }

        /// <summary>
        /// Haalt een attached pathline op a.d.v. een rectangle
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public PathLine GetAttachedPathLine(Rectangle position)
        {
            var pl = (from PathLine p in _pathlines where p.Position.IntersectsWith(position) select p).ToList();
            if (pl == null || pl.Count == 0) return null;
            return pl[0];
        }
        
        private bool Go2(PathLine start, PathRoute route, Point endpos, ref int max, ref PathRoute shortest)
        {
            bool found = false;            
            PathLine targetline = null;
            // A child has to continue from this line's end, must not simply turn back to where
            // this line started, and must not end at the start of a line already on the route.
            // That last rule stops cycles.
            List<PathLine> childs = (from PathLine pl in _pathlines where 
                                         pl != start && 
                                         pl.StartGridPoint == start.EndGridPoint && 
                                         pl.EndGridPoint != start.StartGridPoint &&
                                         (from t in route.Lines where t.StartGridPoint == pl.EndGridPoint select t).Count() == 0 &&
                                         !route.Lines.Contains(pl) 
                                     select pl).ToList();
            if (childs == null)
                return false;
            foreach (PathLine pl in childs)
            {
                var t2 = pl.StartGridPoint.X + "|" + pl.StartGridPoint.Y + " > " + endpos.X + "|" + endpos.Y;
                // A cached route from this child ends the search here: the route so far followed
                // by the cached lines becomes the shortest when it is shorter than the best so far.
                if (Routes2.ContainsKey(t2))
                {
                    route.Lines.AddRange((Routes2[t2] as RouteV2).Lines);
                    if (route.GetRouteLength() < max)
                    {
                        max = route.GetRouteLength();
                        shortest = route;
                    }
                    return true;
                }                
                if (pl.GridPositions.Contains(endpos))
                {
                    var r = new PathRoute();
                    r.Lines.AddRange(route.Lines);
                    r.Lines.Add(pl);
                    found = true;
                    // The route with the target line is measured on its own copy; route itself
                    // takes the shortest target line only after the loop, so the later siblings
                    // here start from it as it was.
                    var size = r.GetRouteLength();
                    if (size < max)
                    {
                        max = size;
                        shortest = r;
                    }
                    if (targetline == null || pl.GetSize() < targetline.GetSize())
                        targetline = pl;
                }
                else 
                {
                    // Branch pruning: a partial route that is already as long as the best one
                    // cannot lead to a shorter one.
                    if (route.GetRouteLength() >= max)
                        continue;
                    var newroute = new PathRoute();
                    newroute.Lines.AddRange(route.Lines);
                    newroute.Lines.Add(pl);
                    if (Go2(pl, newroute, endpos, ref max, ref shortest))
                    {
                        var size = newroute.GetRouteLength();
                        if (size < max)
                        {
                            max = size;
                            shortest = newroute;                            
                        }
                    }
                }
            }

            // Only reports whether this level itself reached the target, and then route ends with
            // the target line. A match found deeper is recorded in shortest but does not make
            // this return true.
            if (targetline != null)
                route.Lines.Add(targetline);
            return found;
        }
        

        /// <summary>
        /// Gebruik deze om oude routes op te halen, als je bugs wil opsporen.
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public RouteV2 GetCalculatedRoute(Point start, Point end)
        {
            var route = start.X + "|" + start.Y + " > " + end.X + "|" + end.Y;
            // Throws rather than returning null, so a missing route shows up with its key.
            if (!Routes2.ContainsKey(route))
                throw new Exception("Not found: " + route);
            return Routes2[route] as RouteV2;
        }

        /// <summary>
        /// Gebruik deze om alle routes init te hebben.
        /// </summary>
        public void GetAllRoutes()
        {
            foreach (var pi in _pathlines)
            {
                // These keys have no spaces around '>', so they never collide with route keys. The
                // values are Hashtables, not routes, and GetCalculatedRoute would return null for
                // them.
                var route = pi.StartGridPoint.X + "|" + pi.StartGridPoint.Y + ">" + pi.EndGridPoint.X + "|" + pi.EndGridPoint.Y;
                var t = new Hashtable();
                t["name"] = route;
                t["length"] = pi.GridPositions.Count;
                Routes2[route] = t;
            }
        }

        /// <summary>
        /// Haalt de pathlines op m.b.v. de Logical castle positie
        /// </summary>
        /// <param name="gridpos"></param>
        /// <returns></returns>
        private List<PathLine> GetPathlinesFromPosition(Point gridpos)
        {
            // Lines starting at the point are preferred. Only when none exists are the lines that
            // pass through it used. The list is empty when neither exists, which GetShortestRoute
            // does not guard against.
            var l = (from PathLine pl in _pathlines where pl.StartGridPoint == gridpos select pl).ToList();
            if (l == null || l.Count == 0)
            {
                l = (from PathLine pl in _pathlines where (from Point gp in pl.GridPositions where gp == gridpos select gp).Count() > 0 select pl).ToList();
            }
            return l;
        }

        #region Pathline Polygon hull            
        
        /// <summary>
        /// Pass one builds vertical runs of grid cells. Pass two joins each run's lower end
        /// sideways to a neighbouring run. Every line is added in both directions, the return copy
        /// coloured white.
        /// </summary>
        public static List<PathLine> GetPaths(List<Point> _points, Rectangle firstelement)
        {            
            var Lines = new List<PathLine>();            
            var done = new List<Point>();
            bool finished = false;
            
            /**********************************************************************/
            /* Grid cel foundation                                                */
            /**********************************************************************/
            while (!finished)
            {
                Point start;
                var options = (from Point p in _points where !done.Contains(p) select p).ToList();
                if (options == null || options.Count() == 0)
                {
                    //Done
                    finished = true;
                    continue;
                }
                start = options.First();
                Point last = start;
                done.Add(last);
                //2. Pak de volgenden
                bool nextfound = false;
                while (!nextfound)
                {
                    // Walks down one row at a time in the same column and stops at a cell that has
                    // a horizontal neighbour. That cell becomes a junction where a line has to
                    // end.
                    var below = (from Point pe in _points where pe.X == start.X && pe.Y == last.Y + 1 select pe).ToList();
                    if (below == null || below.Count() == 0)
                    {
                        nextfound = true;
                        continue;
                    }
                    done.Add(last);
                    last = below[0];
                    var nextpoints = from Point c in _points where c.Y == last.Y && ((c.X == last.X + 1) || (c.X == last.X - 1)) select c;
                    if (nextpoints != null && nextpoints.Count() > 0)
                    {
                        nextfound = true;
                        continue;
                    }
                }
                // midpoint is half a cell, so lines can be drawn through cell centres.
                Point midpoint = new Point(firstelement.Width / 2, firstelement.Height / 2);
                if (start != last)
                {
                    var X1 = new Point(start.X * firstelement.Width, start.Y * firstelement.Height);
                    var X2 = new Point(last.X * firstelement.Width, last.Y * firstelement.Height);
                    // Both directions are checked on their own so that neither is duplicated when
                    // a run is found again.
                    if (Lines.Where(p => p.StartGridPoint == start && p.EndGridPoint == last).Count() == 0)
                        Lines.Add(new PathLine(start, last, X1, X2, midpoint));
                    if (Lines.Where(p => p.StartGridPoint == last && p.EndGridPoint == start).Count() == 0)
                        Lines.Add(new PathLine(last, start, X2, X1, midpoint, Color.White));
                }
            }

            /**********************************************************************/
            /* End Grid cel foundation                                            */
            /**********************************************************************/

            /**
             * 2 mogelijkheden:
             *  - verticale aansluiting: in dit geval moet je boven aan de onderste eindigen en vice versa
             *  - horizontale aansluiting: in dit geval, boven horizontasl naar rechts of links
             */

            /**********************************************************************/
            /* Connect to nearest lines                                           */
            /**********************************************************************/
            done = new List<Point>();
            finished = false;
            var newlines = new List<PathLine>();
            foreach (var pl in Lines)
            {
                finished = false;
                // Pak eerst de bovenste. 
                Point start = pl.EndGridPoint;
                Point last = (from Point p in _points where p == pl.EndGridPoint select p).First();
                var allpoints = new List<Point>();
                allpoints.Add(last);
                // Only lines whose end has a cell directly below or above it get a horizontal link.
                // It runs to the right, or to the left when the end has no cell on its right.
                var points = (from Point p in _points where p == (pl.EndGridPoint + new Size(0, 1)) || p == (pl.EndGridPoint - new Size(0, 1)) select p).ToList();
                foreach (var nextpoint in points)
                {
                    var newx = new Point(1, 1);
                    if (!_points.Contains(start + new Size(1, 0)))
                        newx.X = -1;
                    // finished is not reset per nextpoint, so only the first point below gets a
                    // walk.
                    while (!finished)
                    {
                        var nextpoints = from Point pe in _points where pe.Y == pl.EndGridPoint.Y && pe.X == last.X + newx.X select pe;
                        if (nextpoints == null || nextpoints.Count() == 0)
                        {
                            //Done
                            finished = true;
                            continue;
                        }
                        else if (Lines.Where(p => p.StartGridPoint == nextpoints.First()).Count() > 0)
                        {
                            //Niet verlangen BIJ het mindere punt!
                            allpoints.Add(last);
                            last = nextpoints.First();

                            finished = true;
                        }
                        else
                        {
                            allpoints.Add(last);
                            last = nextpoints.First();
                        }
                    }
                    // A walk to the left that stops at a line's start makes no new link: the walk to
                    // the right from there makes the same one.
                    if (pl.EndGridPoint != last && (newx.X > 0 || !Lines.Any(p => p.StartGridPoint == last)))
                    {
                        Point mid = new Point(firstelement.Width / 2, firstelement.Height / 2);
                        var X1 = new Point(pl.StartGridPoint.X * firstelement.Width, pl.StartGridPoint.Y * firstelement.Height);
                        var X2 = new Point(last.X * firstelement.Width, last.Y * firstelement.Height);
                        newlines.Add(new PathLine(pl.EndGridPoint, last, pl.EndPosition, X2, mid));
                        newlines.Add(new PathLine(last, pl.EndGridPoint, X2, pl.EndPosition, mid, Color.White));
                    }
                }

            }

            //Verwijdere duplicaten
            foreach (var nl in newlines)
            {
                // Links are added only for start/end pairs not yet present, since neighbouring
                // runs produce the same link from both sides.
                if (Lines.Where(p => p.StartGridPoint == nl.StartGridPoint && p.EndGridPoint == nl.EndGridPoint).Count() == 0)
                    Lines.Add(nl);
            }
            return Lines;
            /**********************************************************************/
            /* End Connect to nearest lines                                       */
            /**********************************************************************/            
            
        }

        #endregion
    }    
}
