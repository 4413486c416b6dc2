/*
 * Stores each save slot as its own XML file, AgainArchive<index>.xml under
 * Application.persistentDataPath. The file holds an element Archive<index> with one string
 * attribute per key in ArchiveData. setIndex must run before any other instance call, because it
 * builds the path and sets isCreated from whether the file exists. Every read or write loads the
 * whole file again, and SetXmlData saves it at once. The static counters and their get/set pairs
 * are separate from the file and shared by all instances.
 */
using UnityEngine;
using System.Xml;
using System.IO;

public class ArchiveManager : MonoBehaviour {
	
	public enum ArchiveElement
	{
		name,UnlockLevel,GameProgress,BananaNum,LifeNum,GoldNum,PizzulNum,GetPizzulPoint,BloodPropNum,KeyNum,OwlNum,BalloonPropNum,HideMissionTip,PlayCG
	}
	
	private int archiveIndex=0;
	
	/// <summary>
	/// Callers pass a position in this array, not an enum member. CreateFile uses the enum only for
	/// LifeNum (4) and PizzulNum (6), and those positions name the same keys here.
	/// </summary>
	private string[] ArchiveData={"name","UnlockLevel","GameProgress","BananaNum","LifeNum","GoldNum","PizzulNum","GetPizzulPoint","BallonPropNum","KeyNum","BloodPropNum","BirdNum","HideMissionTip","PlayCG"};
	
	private string filename;
	int archiveNum = 3;
	
	private bool isCreated = false;
	
	private static int goldNum;
	
	private static int bananaNum;
	
	private static int balloonNum;
	
	private static int bloodNum;
	
	private static int owlNum;
	
	private static int keyNum;
	
	// Use this for initialization
	void Awake () {
	}
	
	public static void setGoldNum(int num)
	{
		goldNum = num;
	}
	
	public static int getGoldNum()
	{
		return goldNum;
	}
	
	public static void setBananaNum(int num)
	{
		bananaNum = num;
	}
	
	public static int getBananaNum()
	{
		return bananaNum;
	}
	
	public static void setBalloonNum(int num)
	{
		balloonNum = num;
	}
	
	public static int getBalloonNum()
	{
		return balloonNum;
	}
	
	public static void setBloodNum(int num)
	{
		bloodNum = num;
	}
	
	public static int getBloodNum()
	{
		return bloodNum;
	}
	
	public static void setOwlNum(int num)
	{
		owlNum = num;
	}
	
	public static int getOwlNum()
	{
		return owlNum;
	}
	
	public static void setKeyNum(int num)
	{
		keyNum = num;
	}
	
	public static int getKeyNum()
	{
		return keyNum;
	}
	
	public void setIndex(int index)
	{
		archiveIndex=index;
		if(Application.platform==RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			filename=Application.persistentDataPath+"/AgainArchive"+archiveIndex+".xml";
		}
		else
		{
			filename=Application.persistentDataPath+"\\AgainArchive"+archiveIndex+".xml";
		}
		// isCreated follows the file on disk, so a slot saved in an earlier run reads as created.
		isCreated = File.Exists(filename);
		Debug.Log("CREATE:"+archiveIndex+isCreated);
	}
	
	public bool isCreate()
	{
		return isCreated;
	}
	
	
	//create xml file
	public bool CreateFile(string name,int index)
	{
		Debug.Log("createXML:"+filename);
		XmlDocument xmlDoc=new XmlDocument();
		xmlDoc.XmlResolver=null;
		
		//Judge other archive is created 
		if(isCreated)	
		{
			Debug.Log("CREATE");
			xmlDoc.Load(filename);
			XmlNode root=xmlDoc.FirstChild;
			XmlElement er=xmlDoc.CreateElement("Archive"+archiveIndex);
			er.SetAttribute(ArchiveData[0],name);
			for(int i=1;i<ArchiveData.Length;i++)
			{
				er.SetAttribute(ArchiveData[i],"0");
			}
			// Every attribute starts at "0" except the name, LifeNum, which starts at "3", and
			// PizzulNum, which starts as 180 zeros. The PlayerPrefs key CalPuzzle<index> is reset
			// to 18 zeros alongside.
			er.SetAttribute(ArchiveData[(int)(ArchiveElement.LifeNum)],"3");
			string cal = new string( '0', 180);
			er.SetAttribute(ArchiveData[(int)(ArchiveElement.PizzulNum)],cal);
			root.AppendChild(er);
			
			PlayerPrefs.SetString("CalPuzzle"+archiveIndex,"000000000000000000");
		}
		else
		{
			Debug.Log("SET NAME");
			
			XmlElement contents=xmlDoc.CreateElement("Archives");
			xmlDoc.AppendChild(contents);
			
			XmlElement er=xmlDoc.CreateElement("Archive"+archiveIndex);
	    	er.SetAttribute(ArchiveData[0],name);
			for(int i=1;i<ArchiveData.Length;i++)
			{
				er.SetAttribute(ArchiveData[i],"0");
			}
			er.SetAttribute(ArchiveData[(int)(ArchiveElement.LifeNum)],"3");
			string cal = new string( '0', 180);
			er.SetAttribute(ArchiveData[(int)(ArchiveElement.PizzulNum)],cal);
			contents.AppendChild(er);
			
			PlayerPrefs.SetString("CalPuzzle"+archiveIndex,"000000000000000000");
		}
		
		xmlDoc.Save(filename);
		isCreated=true;
		// No path returns false; an error while loading or saving throws instead.
		return true;
	}
	
	/// <summary>
	/// Writes only the slot's attributes and its first two child nodes to the log; it returns and
	/// stores nothing.
	/// </summary>
	public void GetXMLData()
	{ 	
		Debug.Log("fileExit:"+isCreated);
		if(!isCreated)
			return ;
			
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver=null;
		
		Debug.Log("get:"+filename);
		xmlDoc.Load(filename);
		
		XmlNode root=xmlDoc.SelectSingleNode("Archives");
		XmlNode playModel=root.SelectSingleNode("Archive"+archiveIndex);
		
		XmlAttributeCollection attributeCollection=playModel.Attributes;//获得该节点的属性集合  
  		foreach (XmlAttribute xn in attributeCollection)  
  		{  
   			string name=xn.Name;  
    		string value=xn.Value;  
    		Debug.Log(name+":"+value);  
  		}  
	
		
		//获取第一个子节点  
		if(playModel.HasChildNodes)  
		{  
			XmlNode xn=playModel.FirstChild;  

   			string name=xn.Name;  
    		string value=xn.InnerText;  
    		Debug.Log(name+":"+value); 
			
		    xn = playModel.ChildNodes[1];  
	    	name=xn.Name;  
    		value=xn.InnerText;  
    		Debug.Log(name+":"+value);
		} 
	}
	
	public string GetXMLData(int element)
	{
		// ArchiveControl.Start treats this empty string as an unused slot.
		if(!isCreated)
			return string.Empty;
			
		XmlDocument xmlDoc=new XmlDocument();
		xmlDoc.XmlResolver=null;
		xmlDoc.Load(filename);
		// FirstChild is taken as the root, which CreateFile makes the "Archives" element.
		XmlNode root=xmlDoc.FirstChild;
		XmlNode playModel=root.SelectSingleNode("Archive"+archiveIndex);
	
		return playModel.Attributes[ArchiveData[element]].Value;	
	}
	
	public void SetXmlData(int element,string value)
	{
		if(!isCreated)
			return ;
		
		Debug.Log("save Data");
		XmlDocument xmlDoc=new XmlDocument();
		xmlDoc.XmlResolver=null;
		xmlDoc.Load(filename);
		XmlNode root=xmlDoc.FirstChild;
		XmlNode playModel=root.SelectSingleNode("Archive"+archiveIndex);
	
		playModel.Attributes[ArchiveData[element]].Value=value;
		xmlDoc.Save(filename);
	}
	
	public void EraseXmlData()
	{
		// After the file is deleted and isCreated is cleared, reads return empty and writes do
		// nothing until CreateFile runs again.
		if(isCreated)
		{
			File.Delete(filename);
			isCreated=false;
		}
	}
}
