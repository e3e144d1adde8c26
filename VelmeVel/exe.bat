@echo off
rem Update script: UpdateLoadingViewModel runs it after unzipping the update into Zip\, waits for it and exits.
rem It starts itself again in a window of its own, which waits until VelmeVel.exe has exited,
rem copies Zip\ over the program folder and starts VelmeVel.exe again.
cd /d "%~dp0"
if not "%1"=="copy" (
    start "" /min "%~f0" copy
    exit
)
:wait
tasklist /fi "imagename eq VelmeVel.exe" | find /i "VelmeVel.exe" >nul
if not errorlevel 1 (
    timeout /t 1 /nobreak >nul
    goto wait
)
xcopy "Zip\*" . /e /y /q
start "" VelmeVel.exe
exit
