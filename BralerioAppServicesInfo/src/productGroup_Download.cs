/*
 * Lists product groups by int id and name under the wrapper property productList.
 */
using System.Collections.Generic;

namespace Bralerio.AppServices.Info
{
  public class ProductGroupintolist
    {
      public List<productGroup> productList { get; set; }
    }
  public class productGroup
    {
        public int ProdGrouID { get; set; }
        public string ProdGrouName { get; set; }
    }
}
