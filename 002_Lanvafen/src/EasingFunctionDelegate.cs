/// <summary>
/// Signature for easing functions taking start, end and a value, returning a float.
/// </summary>
public delegate float EasingFunctionDelegate(float start, float end, float value);
