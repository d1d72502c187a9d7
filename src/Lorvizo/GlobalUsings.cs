// The scripts name some of the framework's classes bare, without importing their namespace.
global using Helpers = Lorvizo.Helpers;
global using Audio = Lorvizo.Audio.Audio;
