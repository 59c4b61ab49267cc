/*
 * Builds an order with two lines and a customer name holding an ampersand, then prints the XML
 * text the default Serializer writes for it.
 */
using System;
using System.Collections.Generic;

using QuaraNo.Common.Xml;

public class Line {
	public string	Sku { get; set; }
	public int		Qty { get; set; }
}

public class Order {
	public int			Id { get; set; }
	public string		Customer { get; set; }
	public List<Line>	Lines { get; set; }
}

public static class Program {
	public static void Main() {
		Order order = new Order { Id = 7, Customer = "A & B", Lines = new List<Line> { new Line { Sku = "x1", Qty = 2 }, new Line { Sku = "y2", Qty = 1 } } };
		Console.Write(new Serializer().Serialize(order));
	}
}
