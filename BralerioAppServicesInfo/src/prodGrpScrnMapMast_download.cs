/*
 * Maps product groups to screens with a sequence number and a TabMob string; the wrapper's list is
 * named list.
 */
using System.Collections.Generic;

namespace Bralerio.AppServices.Info
{
  public class  prodGrpScrnMapMastinfo
    {
      public  List <prodGrpScrnMapMast> list { get; set; }
    }
  public class prodGrpScrnMapMast
    {
        public int ProdGrpScrnMapID { get; set; }
        public int ProdGrouID { get; set; }
        public int ScreID { get; set; }
        public int SequNo { get; set; }
        public string TabMob { get; set; }
    }
}
