/*
 * Declares a four-method contract: Init, Fini, Handle for a SimpleJSON node, and Error.
 */
using UnityEngine;

public interface IAdapter
	{
		void Init();
		void Fini();
		void Handle(SimpleJSON.JSONClass node);
		string Error();
   
	}
