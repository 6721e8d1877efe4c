using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace myreminders
{
	/// <summary>
	/// Validates an XML string against a schema stream once, in the constructor; results are read
	/// later through IsValid and getErrors.
	/// </summary>
	public class SimpleValidator
	{
		private string		xmlString;
		private Stream	xsdStream;
		private int ErrorsCount=0;
		private string	ErrorMessage="";

		public SimpleValidator(string strXMLDoc, Stream xsdStream)
		{
			xmlString=strXMLDoc;
			this.xsdStream=xsdStream;
            try{
			//create XmlTextReader for Schema
			System.Xml.XmlTextReader tr	=null;
			System.Xml.Schema.XmlSchemaCollection myXmlSchemaCollection	=null;
			System.Xml.XmlValidatingReader vr				=null;

			tr=new System.Xml.XmlTextReader(xsdStream);
			// No resolver, so no external documents are fetched for the schema or the data.
			tr.XmlResolver=null;
			
			// add Schema to Validator
			myXmlSchemaCollection=new XmlSchemaCollection ();
			myXmlSchemaCollection.Add (null ,tr);

            
			
			// create XmlValidatingReader
            vr=new XmlValidatingReader (strXMLDoc,XmlNodeType.Document,null);
            // A resolver holding no documents: Mono finds no schema without one, and nothing
            // external is fetched.
            vr.XmlResolver=new System.Xml.Resolvers.XmlPreloadedResolver();
			vr.Schemas.Add (myXmlSchemaCollection);

			// set validation type to Schema
			vr.ValidationType=ValidationType.Schema;
			
			// register event handler
			vr.ValidationEventHandler += new ValidationEventHandler( this.ValidationHandler ); 

			//read XML data
			while ( vr.Read () ){}
			
			//close reader 
			vr.Close ();

			// Rethrown so every failure, including malformed XML, ends in the catch; the count
			// becomes 1 and the message is kept.
			if (ErrorsCount>0) 
				throw new Exception(ErrorMessage);
            } catch (Exception x) {
                ErrorsCount=1;
                ErrorMessage=x.Message;
            }
		}

		public void	ValidationHandler (object sender, ValidationEventArgs args)
		{
			ErrorMessage+=args.Message +"\r\n";
			ErrorsCount++;		
		}

		public string	getErrors()
		{
			return ErrorMessage;
		}

		public bool IsValid()
		{
			if (ErrorsCount==0) return true;
			return false;
		}
	}
}
