// Stand-in for Unity's UnityEngine.FFTWindow (Unity is not on this machine): the window AudioSource.GetSpectrumData applies.
namespace UnityEngine
{
	public enum FFTWindow { Triangle = 1, Hamming = 2, Hanning = 3, Blackman = 4, BlackmanHarris = 5 }
}
