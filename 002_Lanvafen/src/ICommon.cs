/*
 * Declares the callback delegate types shared across the program. Some take no argument, some take
 * a value, and some pair an operation flag with a result.
 */
using UnityEngine;

/// <summary>
/// 摄像机回调
/// </summary>
public delegate void CameraExcute();


  public delegate void AnimationEndedDelegate();
  public delegate void AnimationDelegate(float value);
  /// <summary>
/// 放大缩小时改变坐标轴的回调
/// </summary>
/// <param name="offset"></param>
public delegate void DragOffset(Vector2 offset);

public delegate void GlobleCallBack();

public delegate void ObjectBehaviour<T>(Behaviour behaviour ,T result);


public delegate void FinishedCallback(string path);


/// <summary>
/// The behaviour parameter is the non-generic PlanBehaviour flags enum. The generic arity lets this
/// delegate reuse the name.
/// </summary>
public delegate void PlanBehaviour<T>(PlanBehaviour behaviour,T result);

public delegate void Rect_LerpDelegate(Rect value);

public delegate void HighlightingEventHandler(bool state, bool zWrite);

public delegate void InputClickEvent();

public delegate void OneCallBack(GameObject o);

public delegate void AParam<T>(T t);
