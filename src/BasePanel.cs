using UnityEngine;

//界面基类
public class BasePanel : MonoBehaviour,IBasePanel{
    //进入
    public virtual void Enter(){
        
    }


    //离开
    public virtual void Exit(){

    }


}
