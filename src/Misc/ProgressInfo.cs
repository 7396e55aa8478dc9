using System;

namespace SOLVOFEN.NetExtension.Misc;

/// <summary> Информация о прогрессе. </summary>
public class ProgressInfo : NotificationObject
{
	/// <summary> Сообщение. </summary>
	private string _message;
	/// <summary> Сообщение. </summary>
	public string Message
	{
		// Null until Initialize, NextStep, SetStep or Error first assigns it.
		get => _message;
		private set => SetProperty(ref _message, value, nameof(Message));
	}
	/// <summary> Шаг. </summary>
	private int _currentStep;
	/// <summary> Шаг. </summary>
	public int CurrentStep
	{
		get => _currentStep;
		private set => SetProperty(ref _currentStep, value, nameof(CurrentStep));
	}
	/// <summary> Количество шагов. </summary>
	private int _stepsCount;
	/// <summary> Количество шагов. </summary>
	public int StepsCount
	{
		get => _stepsCount;
		private set => SetProperty(ref _stepsCount, value, nameof(StepsCount));
	}
	/// <summary> Активна ли работа. </summary>
	private bool _isProcessing;
	/// <summary> Активна ли работа. </summary>
	public bool IsProcessing
	{
		get => _isProcessing;
		// This is the only public setter, and nothing in this class sets it back to false.
		set => SetProperty(ref _isProcessing, value, nameof(IsProcessing));
	}
	/// <summary> Ошибка. </summary>
	private bool _isError;
	/// <summary> Ошибка. </summary>
	public bool IsError
	{
		get => _isError;
		private set => SetProperty(ref _isError, value, nameof(IsError));
	}
	/// <summary> Инициализация. </summary>
	public void Initialize(
		int stepsCount)
	{
		// IsError is reset, so an error flag from an earlier run does not carry over.
		StepsCount = stepsCount;
		IsError = false;
		
		CurrentStep = 0;
		Message = String.Empty;
		IsProcessing = true;
	}
	/// <summary> Перейти к следующему шагу. </summary>
	public void NextStep(string message)
	{
		Message = message;
		// Not bounded by StepsCount, so extra calls can go past it, e.g. step 6 of 5.
		CurrentStep++;
	}
	/// <summary> Перейти к следующему шагу. </summary>
	public void SetStep(
		int step,
		string message)
	{
		Message = message;
		CurrentStep = step;
	}
	/// <summary> Информировать об ошибке. </summary>
	public void Error(string message)
	{
		Message = message;
		// IsProcessing is left unchanged.
		IsError = true;
	}
}
