/*
 * Lazily creates one shared Unity Logger on the first read of instance and returns it afterwards.
 */
using UnityEngine;

public class TheLogger {
	private static ILogger o_instance;

	//  default constructor
	public TheLogger() {}

  static public ILogger instance {
	  get {
		  if (o_instance == null) {
			  o_instance = new Logger();
			}		
			return o_instance;
	  }
  }
}
