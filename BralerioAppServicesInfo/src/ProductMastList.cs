/*
 * Lists products by id, name and group id; ProductList is a public field, not a property.
 */
using System.Collections.Generic;

namespace Bralerio.AppServices.Info
{
 public class productMastList
    {
     public List<product> ProductList;
    }
 public class product
 {
     public int ProdID { get; set; }
     public string ProdName { get; set; }
     public int ProdGroupID { get; set; }
     public string Modion { get; set; }

 }
}
