using UnityEngine;
using System;

// The date picker on np: the date button hands it the shown date; OK jumps there like Today.
[Serializable]
public class dp : MonoBehaviour {
	public DateTime date;
	[NonSerialized]
	public static bool visible=false;

	public virtual void getDate(DateTime d){
		date=d;
		visible=true;
		slider.open=true;
	}

	public virtual void close(){
		visible=false;
		slider.open=false;
	}

	public virtual void DoPicker(){
		GUI.Label(new Rect(10,60,270,42),date.ToString("MM/dd/yyyy"));
		// Columns step month, day and year, in the order the date shows them.
		for(int i=0;i<3;i++){
			for(int n=-1;n<=1;n+=2){
				if(GUI.Button(new Rect(10+i*95,n<0?110:10,80,42),n<0?"-":"+")){
					// Past year 1 or 9999 DateTime throws; the date stays.
					try{date=(i==0)?date.AddMonths(n):(i==1)?date.AddDays(n):date.AddYears(n);}catch(ArgumentOutOfRangeException){}
				}
			}
		}
		if(GUI.Button(new Rect(10,170,125,42),"OK")){
			slider.newnow=date;
			slider.setrot=true;
			close();
		}
		if(GUI.Button(new Rect(155,170,125,42),(slider.lang!="German")?"Cancel":"Abbrechen"))close();
	}

	public virtual void OnGUI(){
		if(visible)GUI.Window(2,new Rect(Screen.width/2f-145,Screen.height/2f-115,290,230),id => DoPicker(),string.Empty);
	}
}
